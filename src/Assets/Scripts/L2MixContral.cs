/*
 * Runs the bottle-mixing minigame. After 0.4 s it draws three distinct target bottles out of eight
 * and shows them. Each correct bottle dropped on the jar is animated, poured, and then tints and
 * grows the jar's juice. When MixbottleTool counts three finished bottles, finishAllDragBottle
 * chains stirring, pouring into the cup and particles through coroutines and tween callbacks. The
 * chain ends in BottleMixPopUp.realFinish with the last poured bottle's index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using System.Collections.Generic;

public class L2MixContral : MonoBehaviour {
	public bottleTargetcontral _targetBottle;
	public BottleAnimContral _animContral;
	public Transform _jarBottle;
	private Vector3 _jarBottlePos;
	private int _jarWaterNum = 0;
	public Transform _pourOut;
	private Vector3 _pourOutPos;
	private int index_Hsv = 0;
	private string stirmusicid;

	/// <summary>
	/// Hue, saturation and value for each bottle, indexed by bottle number minus one, so every
	/// array needs eight entries for bottles 1 to 8.
	/// </summary>
	public static int[] BotHsv_H = {338, 56, 296, 314, 0,   155, 76, 242};
	public static float[] BotHsv_S = {1, 0.69f, 0.7f,   1, 1,   1, 1, 1};
	public static float[] BotHsv_V = {1, 0.78f, 0.98f,   1, 1,   1, 1, 1};
	private List<int> _bottleNum =new List<int> ();
	int[] targetType = new int[3];
	void Start () {
 		StartCoroutine (mixTargetWater());
	}
	void initBottleNum() {
		_bottleNum.Clear ();
		for (int i = 1; i < 9; ++i) {
			_bottleNum.Add (i);
		}
	}
	IEnumerator mixTargetWater () {
		yield return new WaitForSeconds (0.4f);
		initBottleNum ();
		int remaining = 8;
		for (int i = 0; i < targetType.Length; ++i) {
			// Draws without repeats from a shrinking pool. The post-decrement gives upper bounds
			// 8, 7 and 6, and Random.Range excludes the bound. For example, n = 2 on the first
			// pass picks bottle 3 and removes it, leaving seven entries.
			int n = Random.Range (0, remaining--);
			print(_bottleNum[n]);
			targetType [i] = _bottleNum [n];
			_bottleNum.RemoveAt (n);
		}
		_targetBottle.setTargetBottle (targetType);
	}

	private void hidePourOutBot()
	{
		_pourOutPos = _pourOut.localPosition;
		_pourOut.localPosition += new Vector3 (550, 0, 0);
		SkeletonGraphic pourOutAnim = _pourOut.GetComponent<SkeletonGraphic> ();
		pourOutAnim.Skeleton.FindSlot ("4").a = 0;
		pourOutAnim.Skeleton.FindSlot ("0").a = 0;
		pourOutAnim.Skeleton.FindSlot ("bowl0_down").a = 0;
		pourOutAnim.Skeleton.FindSlot ("bowl1_up").a = 0;
		pourOutAnim.Skeleton.FindSlot ("water").a = 0;
	}

	public void onBottleHover(MixbottleTool tool)
	{
		string name = tool.name;
		// The bottle number is the last character of the tool's name read as a digit; for example,
		// a name ending in '5' gives 5. Only one trailing digit is read.
		int index = name [name.Length -1] - '0';
		bool isTarget = false;
		for (int i = 0; i < targetType.Length; ++i) {
			if (targetType [i] == index) {
				isTarget = true;
			}
		}
		//工具点击成功
		if (isTarget) {
			// A matching bottle moves to the jar over 1.5 s and then starts its pour animation;
			// the tool image fades at that same moment.
			tool.gameObject.transform.DOLocalMove (new Vector3(-8,20.6f,0), 1.5f).OnComplete (()=>{ _animContral.playAnim(index);});
			tool.tool_default_Image.DOFade (0, 0.1f).SetDelay (1.5f);
			tool.changeToolImg ();

			_targetBottle.showTargetDone (index);
			// delayChangeHsv and finishToold read this later. Dragging stays blocked until
			// MixbottleTool reopens it after 3.9 s, so no other bottle can overwrite it before the
			// 3 s tint.
			index_Hsv = index;
			//显示果汁
			StartCoroutine (delayChangeHsv());

		} else {
			tool.drag.BackPosition();
			MixbottleTool._iscandrag = true;
		}
	}

	IEnumerator delayChangeHsv()
	{
		yield return new WaitForSeconds (3f);
		Transform jarWaterTemp = _jarBottle.Find ("juiceGrow/juicegrow");
		// The juice scale goes 0.7, 0.85 and 1.0 as _jarWaterNum goes 0, 1 and 2, so the third
		// bottle reaches full scale.
		jarWaterTemp.DOScale ( new Vector3(0.7f + 0.15f * _jarWaterNum, 0.7f + 0.15f * _jarWaterNum, 1), 0.7f);
		Image imageTemp = jarWaterTemp.GetComponent<Image> ();
		imageTemp.material.SetInt ("_Hue", BotHsv_H [index_Hsv - 1]);
		imageTemp.material.SetFloat ("_Saturation", BotHsv_S [index_Hsv - 1]);
		imageTemp.material.SetFloat ("_Value", BotHsv_V [index_Hsv - 1]);
		_jarWaterNum++;
	}

	public void finishAllDragBottle()
	{
		showToolParticles (new Vector3(0, 0, -100));
		_jarBottle.GetComponent<Animator> ().Play("stirSpoonIn");
		StartCoroutine (finishStir());
	}
	IEnumerator finishStir()
	{
		yield return new WaitForSeconds (1.5f);
		// The id is kept so OnDestroy can stop the stir loop if the object is destroyed during the
		// 10 s wait.
		stirmusicid = AudioManager.Instance.PlayMusic ("UI/stir", 1F, true, false, true);
		yield return new WaitForSeconds (10f);
		AudioManager.Instance.StopMusicByGUID (stirmusicid);
		_jarBottle.GetComponent<Animator> ().Play("stirSpoonOut");
		showPourOutbot ();
	}

	private void showPourOutbot()
	{
		_pourOut.DOLocalMove (Vector3.zero, 0.5f).OnComplete(()=>moveBowlToPourOut()).SetDelay(1.3f);
	}

	private void moveBowlToPourOut()
	{
		_jarBottle.GetComponent<Animator> ().Play("pourOutBowl");
		_pourOut.Find ("cupWater").DOScaleY (1F, 0.3f).SetDelay (1f) ;
		playWaterFlowAnim ();

	}

	private void playWaterFlowAnim()
	{
		Transform waterflow = _pourOut.parent.Find ("waterFlow");
		waterflow.DOScaleX (1F, 0.3f).SetDelay (1f) ;
		waterflow.DOScaleY (1.5F, 0.5f).SetDelay (1f) .OnComplete (()=>{
			waterflow.DOScaleX (0, 0.3f);
			finishPourOut();
		});
	}
	private void finishPourOut()
	{
		_pourOut.DOLocalMove (new Vector3(300,0,0), 0.5f).SetDelay(0.3f).OnComplete(()=>{
			_pourOut.gameObject.SetActive(false);});

		showToolParticles (new Vector3(0, 0, -100));
		StartCoroutine(finishToold());
	}

	IEnumerator finishToold()
	{
		yield return new WaitForSeconds(1.3f);
		// This needs a BottleMixPopUp on the same GameObject; its callback receives the index of
		// the last bottle poured.
		gameObject.GetComponent<BottleMixPopUp> ().realFinish (index_Hsv);
	}
	
	protected void showToolParticles(Vector3 pos)
	{
		GameObject particles = Instantiate(Resources.Load<GameObject>("1toolstarUI"));
		particles.transform.SetParent (transform, false);
		particles.transform.position = pos;
		AudioManager.Instance.PlaySoundEffect ("UI/shiny", 1F, 0F, true);
	}

	void OnDestroy()
	{
		if (stirmusicid != null)
			AudioManager.Instance.StopMusicByGUID (stirmusicid);
	}
}
