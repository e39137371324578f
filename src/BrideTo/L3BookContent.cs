/*
 * Drives level 3 from start to finish: a level pop-up, a find-the-books mini game, a two-character
 * dialog, a notebook, and then the return to the map. Start hides Br's book slot and pushes both
 * models 10 units off screen, keeping their home positions. beganGame shows the pop-up and then
 * the mini game. miniGameFinish slides Em home and starts the dialog. The dialog's play callback
 * sets one clip per step on each skeleton, and its stop callback brings Br in, runs a
 * zoom-and-pan, or cancels a delayed clip. When the dialog ends, both models slide off, the
 * notebook plays, and the level finishes two seconds later.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using Spine.Unity;

public class L3BookContent : MonoBehaviour 
{
	public GameObject _FindbookGame;
	public SkeletonAnimation _emSkeModel;
	public SkeletonAnimation _brSkeModel;
	/// <summary>
	/// Home positions are captured in preHide before the off-screen offset is applied, and every
	/// later move in or out is relative to them.
	/// </summary>
	private Vector3 _emskePos;
	private Vector3 _brskePos;
	private Coroutine _step6delay;
	public StoryNoteContral _notebook;
	public Transform _Background;
	public Transform _models;

	// Use this for initialization
	void Start () 
	{
		preHide();
	}
	
	void preHide()
	{
		// The book stays invisible until dialog step 6 sets its alpha back to 1.
		_brSkeModel.skeleton.FindSlot("book").a = 0;
		_emskePos = _emSkeModel.transform.localPosition;
		// Em starts 10 units right of home and Br 10 units left; a home x of 2 becomes 12 for Em.
		_emSkeModel.transform.localPosition = new Vector3(_emskePos.x+10,_emskePos.y,_emskePos.z);	
		_brskePos = _brSkeModel.transform.localPosition;
		_brSkeModel.transform.localPosition = new Vector3(_brskePos.x-10,_brskePos.y,_brskePos.z);
	}

	public void beganGame()
	{
		StartCoroutine(beganShow());

	}
	IEnumerator beganShow()
	{
		yield return new WaitForSeconds(0.3f);
		LevelPopManager.ShowLevelPop("Level_3", () => 
		{
			playminiGame()
            ;
        });
	}

	private void playminiGame()
    {
        UIButtonShow.ShowUIButton();
		_FindbookGame.transform.DOScale(Vector3.one,0.5f);

        AudioManager.Instance.PlaySoundEffect("Level_3/Please help me to find all the books I need!");
    }

	public void miniGameFinish()
	{
		_emSkeModel.transform.DOLocalMove(_emskePos,0.6f).OnComplete(startPlayDialog);
	}

	void startPlayDialog()
	{
		DialogPopManager.Show("DialogConfigLevel_3", dialogFinish, dialogPlayCallB,dialogStopCallB);
	}

	void dialogPlayCallB(int step)
	{
		// Both skeletons are cleared first so that each step replaces both clips: the speaker
		// plays once while the listener loops a standby.
		_emSkeModel.state.ClearTracks();
		_brSkeModel.state.ClearTracks();
		switch(step)
		{
		case 1:
			{
				_emSkeModel.state.SetAnimation(0, "1", false);
				_brSkeModel.state.SetAnimation(0, "1.2_standby", true);
			}
			break;
		case 2:
			{
				
				_brSkeModel.state.SetAnimation(0, "1", false);
				_emSkeModel.state.SetAnimation(0, "1/2standby", true);
			}
			break;
		case 3:
			{
				_emSkeModel.state.SetAnimation(0, "2", false);
				_brSkeModel.state.SetAnimation(0, "1.2_standby", true);
			}
			break;
		case 4:
			{
				_brSkeModel.state.SetAnimation(0, "2", false);
				_emSkeModel.state.SetAnimation(0, "1/2standby", true);
			}
			break;
		case 5:
			{
				_emSkeModel.state.SetAnimation(0, "3", false);
				_brSkeModel.state.SetAnimation(0, "1.2_standby", true);
			}
			break;
		case 6:
			{
				// The book appears here, and Em's reaction clip 4 follows 1.2 s later through
				// delayplayEm4.
				_brSkeModel.skeleton.FindSlot("book").a = 1;
				_brSkeModel.state.SetAnimation(0, "3", false);
				_step6delay = StartCoroutine(delayplayEm4());
			}
			break;
		case 7:
			{
				_emSkeModel.state.SetAnimation(0, "5", false);
				_brSkeModel.state.SetAnimation(0, "1.2_standby", true);
			}
			break;
		case 8:
			{
				_brSkeModel.state.SetAnimation(0, "4", false);
				_emSkeModel.state.SetAnimation(0, "5standby", true);
			}
			break;
		case 9:
			{
				_brSkeModel.state.SetAnimation(0, "5", false);
				_emSkeModel.state.SetAnimation(0, "4standby", true);
			}
			break;
		case 10:
			{
				_emSkeModel.state.SetAnimation(0, "5", false);
				_brSkeModel.state.SetAnimation(0, "1.2_standby", true);
			}
			break;
		case 11:
			{
				
				_brSkeModel.state.SetAnimation(0, "6", false);
				_emSkeModel.state.SetAnimation(0, "5standby", true);
			}
			break;
		case 12:
			{

				_brSkeModel.state.SetAnimation(0, "7", false);
				_emSkeModel.state.SetAnimation(0, "5standby", true);
			}
			break;
		case 13:
			{
				_emSkeModel.state.SetAnimation(0, "6", false);
				_brSkeModel.state.SetAnimation(0, "1.2_standby", true);
			}
			break;
		}
	}
	IEnumerator delayplayEm4()
	{
		yield return new WaitForSeconds(1.2f);
		_emSkeModel.state.SetAnimation(0, "4", false);
	}

	void dialogStopCallB(int step)
	{
		switch(step)
		{

		case 1:
			{
				// Br slides in only when the first line stops, while Em is already home from
				// miniGameFinish.
				_brSkeModel.transform.DOLocalMove(_brskePos,0.6f);
			}
			break;
		case 4:
			{
				scaleAndMove();
			}
			break;
		case 6:
			{
				if(_step6delay !=null)
				{
					// Stopping step 6 before 1.2 s have passed cancels Em's pending clip 4.
					StopCoroutine(_step6delay);  
				}
			}
			break;
		}
	}

	void dialogFinish()
	{
		modelOutScreen();
	}
		
	void scaleAndMove()
	{
		_models.DOScale(new Vector3(1.5f, 1.5f, 1f), 0.5f);
		// Both groups zoom to 1.5 and drop to y -2.6 over the same 0.5 s, so the models and
		// background stay aligned.
		_models.DOLocalMoveY(-2.6f, 0.5f);

		_Background.DOScale(new  Vector3(1.5f, 1.5f, 1f), 0.5f);
		_Background.DOLocalMoveY(-2.6f,0.5f).OnComplete(andMove);
	}

	void andMove()
	{

		// The pan lasts 6.5 s; the bob below runs 10 loops of 0.6 s, 6 s in all, so it ends
		// shortly before scaleBack runs.
		_Background.DOLocalMoveX(1.9f, 6.5f).OnComplete(scaleBack);

		Sequence mySequence = DOTween.Sequence();
		mySequence.Append(_models.DOLocalMoveY(-2.5f, 0.3f));  
		mySequence.Append(_models.DOLocalMoveY(-2.6f, 0.3f)); 
		mySequence.SetLoops(10);
	}

	void scaleBack()
	{
		_models.DOScale(new  Vector3(1f, 1f, 1f), 0.5f);
		_models.DOLocalMoveY(0f,0.5f);

		_Background.DOScale(new  Vector3(1f, 1f, 1f), 0.5f);
		// Returns both groups to scale 1 and y 0.
		_Background.DOLocalMoveY(0f,0.5f);
	}

	void modelOutScreen()
	{
		_emSkeModel.transform.DOLocalMove(_emskePos + new Vector3(10f,0,0),0.6f);
		_brSkeModel.transform.DOLocalMove(_brskePos + new Vector3(-10f,0,0),0.6f).OnComplete(showNoteBook);
	}

	void showNoteBook()
	{
		_notebook.ShowNote();
		// LevelAllFinish runs when the notebook raises OnPlayEnd.
		_notebook.OnPlayEnd += LevelAllFinish;

	}

	void LevelAllFinish()
	{
		StartCoroutine(levelFinish());
	}

	IEnumerator levelFinish()
	{
        yield return new WaitForSeconds(2f);
		showParticlesLevel(this.transform.position);
		// The character marker is set to the current level before the map scene loads.
		GameData.Instance.setCharacterPosition(GameData.Instance.CurrentLevelId);
		MySceneManager.Instance.replaceSceneNoAds("Map", true, 1.9f);
        AudioManager.Instance.PlaySoundEffect("UI/levelFinish");
	}

	protected void  showParticlesLevel (Vector3 pos)
	{
		GameObject levelFinish = Instantiate(Resources.Load<GameObject>("particles_finishlevel"));
		levelFinish.transform.SetParent (GameObject.Find ("/Canvas").transform, false);
		levelFinish.transform.position = pos;
	}
		
}
