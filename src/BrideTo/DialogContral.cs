/*
 * Runs a fade-masked intro cutscene. A mask fades in, the scene's models and corridor backgrounds
 * are set up behind it, then the mask fades out and a configured dialog starts with background
 * music. ShowDialog is the entry point, and OnMaskCover, resetBG and onHideMask chain through
 * tween and loader callbacks, so each step runs only once the one before it completes. During the
 * dialog, the play callback clears all three skeletons' tracks and plays one clip per step, and
 * the stop callback moves characters at steps 5 and 6. When the dialog ends, _actionFinish is
 * invoked if it is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;
using DG.Tweening.Core;

public class DialogContral : MonoBehaviour
{
	public Image _DialogMask;
	public SkeletonAnimation _modelEm;
	public SkeletonAnimation _modelFk;
	public SkeletonAnimation _modelBr;
	public Transform _bgDia;
	public Transform _coverB;
	public Transform _modelPath;
	/// <summary>
	/// Invoked by dialogFinish when the dialog ends; it may be left null.
	/// </summary>
	public Action _actionFinish;

	// Use this for initialization
	void Start () 
	{
		
	}
		
	public void ShowDialog()
	{
		_DialogMask.gameObject.SetActive(true);
		// Fades to full opacity over 0.3 s, so the scene swap in OnMaskCover happens only once the
		// screen is covered.
		_DialogMask.DOFade(1, 0.3f).OnComplete(OnMaskCover);
	}

	private void OnMaskCover()
	{
		// Models are placed before the backgrounds load; the mask is lifted later, from resetBG's
		// second loader callback.
		loadske();
		resetBG();
	}

	void resetBG()
	{
		ResourcesLoader.Instance.loadStreamingAssets<Sprite>("L4Co/bg_corridor_u.png", (UnityEngine.Object obj) => {
			_coverB.GetComponent<SpriteRenderer>().sprite = obj as Sprite;
		});
		ResourcesLoader.Instance.loadStreamingAssets<Sprite>("L4Co/bg_corridor_d.png", (UnityEngine.Object obj) => {
			_bgDia.GetComponent<SpriteRenderer>().sprite= obj as Sprite;
			// The mask is lifted only from the lower background's callback, so its fade does not
			// wait for the upper image.
			onHideMask();
		});	
	}

	private void loadske()
	{
		UnityEngine.Object brPrefab = ResourcesLoader.loadResources("L4prefab/model_Br");
		GameObject brModel = Instantiate(brPrefab) as GameObject;
		// Parented under the child found by the name "modelPath", not through the _modelPath field
		// used for the other two models.
		brModel.transform.SetParent(this.transform.Find("modelPath"));
		brModel.transform.localPosition = new Vector3(-5,-4,-0.1f);
		// Replaces any _modelBr assigned in the inspector, so the dialog callbacks drive this new
		// instance.
		_modelBr = brModel.GetComponent<SkeletonAnimation>();

		_modelEm.transform.parent = _modelPath;
		_modelFk.transform.parent = _modelPath;
		_modelEm.transform.localPosition = new Vector3(1.6f, -4, 0f);
		_modelFk.transform.localPosition = new Vector3(-1.6f, -4, 0f);

	}

	void onHideMask()
	{
		// Fades out over 0.5 s after a 0.5 s delay, then deactivates the mask so it stops blocking
		// input, and starts the dialog.
		_DialogMask.DOFade(0, 0.5f).SetDelay(0.5f).OnComplete(()=>
			{
				_DialogMask.gameObject.SetActive(false);
				startDialog();
			});
	}
		
	void startDialog()
	{
		DialogPopManager.Show("DialogConfigLevel_4", dialogFinish, dialogPlayCallB,dialogStopCallB);
		AudioManager.Instance.PlayBgMusic("BGM/lv.4frankLookForTrouble (2)");
	}

	void dialogPlayCallB(int step)
	{
		// All three skeletons are cleared on every step so that only that step's single clip
		// plays; a step outside 1 to 10 leaves all of them with no animation.
		_modelEm.state.ClearTracks();
		_modelFk.state.ClearTracks();
		_modelBr.state.ClearTracks();
		switch(step)
		{
		case 1:
			{
				_modelFk.state.SetAnimation(0, "1_1", false);
			}
			break;
		case 2:
			{
				_modelFk.state.SetAnimation(0, "1_2", false);
			}
			break;
		case 3:
			{
				_modelFk.state.SetAnimation(0, "1_4", false);
			}
			break;
		case 4:
			{
				_modelFk.state.SetAnimation(0, "1_5", false);
			}
			break;

		case 5:
			{
				_modelEm.state.SetAnimation(0, "1", false);
			}
			break;
		case 6:
			{
				_modelBr.state.SetAnimation(0, "1", false);
			}
			break;
		case 7:
			{
				_modelEm.state.SetAnimation(0, "2", false);
			}
			break;
		case 8:
			{
				_modelBr.state.SetAnimation(0, "2", false);
			}
			break;
		case 9:
			{
				_modelBr.state.SetAnimation(0, "3", false);
			}
			break;
		case 10:
			{
				_modelEm.state.SetAnimation(0, "3", false);
			}
			break;
		}
	}

	void dialogStopCallB(int step)
	{
		switch(step)
		{

		case 5:
			{
				
				// Stop of step 5: Br settles into standby and slides to x -1.3, Fk turns to face
				// it, and the music stops.
				_modelBr.state.SetAnimation(0, "standby", false);
				moveBrToTalk ();
				moveFkFaceToFace ();
				AudioManager.Instance.StopBgMusic();
			}
			break;
		case 6:
			{
				moveFkOut();
			}
			break;
		}
	}

	void moveBrToTalk()
	{
		_modelBr.transform.DOLocalMoveX(-1.3f, 0.6f);
	}

	void moveFkFaceToFace()
	{
		Vector3 fklocalM = _modelFk.transform.localPosition;		
		// Relative move: if Fk still sits at (-1.6, -4, 0) from loadske, it ends at (0.6, -3.4, 2)
		// after 0.4 s.
		_modelFk.transform.DOLocalMove(new Vector3(fklocalM.x+2.2f, fklocalM.y + 0.6f, fklocalM.z + 2),0.4f);
	}

	void moveFkOut()
	{
		Vector3 fklocalM = _modelFk.transform.localPosition;		
		// Both tweens use the x captured above. The first steps one unit right over 0.5 s, then
		// pushes Fk one unit back in z. The second starts after a 0.6 s delay and runs Fk to 10
		// units left of where it began.
		_modelFk.transform.DOLocalMoveX(fklocalM.x + 1f,0.5f).OnComplete(()=>{
			_modelFk.transform.localPosition += new Vector3(0f,0f,1f);
		});
		_modelFk.transform.DOLocalMoveX(fklocalM.x - 10f,0.5f).SetDelay(0.6f);
	}

	void dialogFinish()
	{
		if(_actionFinish !=null)
		{
			_actionFinish();
		}
	}
}
