/*
 * Drives the level 2 spa scene. It sets up two Spine characters and plays an intro dialog whose
 * play and stop callbacks pick animations and moves for each step. It then swaps the skeleton's
 * dirt slots for separate dirt objects and pops the tool plate. Tool messages zoom the scene in
 * and out, and each finished tool has its drag disabled half a second later before checkToolFinish
 * looks at tool1 to tool5. When all five report finished, the story notebook is shown, and the
 * notebook's end leads back to the Map scene.
 */
using Spine;
using Spine.Unity;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


public class L2SpaEtcScene : MonoBehaviour
{

    public L2SpaEtcUIManager _UICanver;
    public ToolsPlate toolsPlate;



    public SkeletonAnimation _skeEm;
    public SkeletonAnimation _skeFk;

    /// <summary>
    /// Original local positions, recorded in preHide so that later tweens can return the characters
    /// there.
    /// </summary>
    private Vector3 _skeEmPos;
    private Vector3 _skeFkPos;



    public Transform _desk;

    private Vector3 _deskPos;

    public GameObject _faceDirt;

    FingerTips m_fingerTips;

    public Transform _faceBobble;
    public Transform _redDirt;
    public Transform _debris;

    public Transform _hair;


    public StoryNoteContral _notebook;


    // Use this for initialization
    void Start()
    {
        preHide();
    }

    void preHide()
    {
        // The Fk character starts 10 units left of its placed spot and slides back in when dialog
        // step 1 stops.
        _skeFkPos = _skeFk.transform.localPosition;
        _skeFk.transform.localPosition = new Vector3(_skeFkPos.x - 10, _skeFkPos.y, _skeFkPos.z);


        _skeEmPos = _skeEm.transform.localPosition;

        // The separate dirt objects stay hidden during the dialog until hideEmModelSlotAndShowDirt
        // activates them once play begins.
        hideEmModelDirt();
    }

    void hideEmModelDirt()
    {
        _faceBobble.gameObject.SetActive(false);
        _redDirt.gameObject.SetActive(false);
        _debris.gameObject.SetActive(false);
        _hair.gameObject.SetActive(false);
    }

    /// <summary>
    /// Setting each slot's alpha to 0 hides the dirt drawn inside the skeleton without removing the
    /// slot. The matching standalone objects are then activated in its place.
    /// </summary>
    void hideEmModelSlotAndShowDirt()
    {

        _skeEm.skeleton.FindSlot("face_dirty").A = 0;
        _skeEm.skeleton.FindSlot("red_liquid1").A = 0;
        _skeEm.skeleton.FindSlot("red_liquid2").A = 0;
        _skeEm.skeleton.FindSlot("red_liquid3").A = 0;
        _skeEm.skeleton.FindSlot("red_liquid4").A = 0;
        _skeEm.skeleton.FindSlot("untidy1").A = 0;
        _skeEm.skeleton.FindSlot("dress/hair/0_1").A = 0;
        _skeEm.skeleton.FindSlot("debris1").A = 0;
        _skeEm.skeleton.FindSlot("debris2").A = 0;
        _skeEm.skeleton.FindSlot("debris3").A = 0;


        _faceBobble.gameObject.SetActive(true);
        _redDirt.gameObject.SetActive(true);
        _debris.gameObject.SetActive(true);
        _hair.gameObject.SetActive(true);
    }

    public void beganGame()
    {
        // Entry point for the scene; the dialog opens 0.3 s after this call.
        StartCoroutine(beganShow());
    }

    private IEnumerator beganShow()
    {
        yield return new WaitForSeconds(0.3f);
        showModel();
    }

    void showModel()
    {

        // dialogFinish runs after the dialog ends, while the two step callbacks receive the
        // current step number.
        DialogPopManager.Show("DialogConfigLevel_2", dialogFinish, dialogPlayCallB, dialogStopCallB);

    }

    private void dialogPlayCallB(int step)
    {
        // Both tracks are cleared first, so any step not listed below leaves both characters
        // without an animation. In step 10 only Em gets one.
        _skeEm.state.ClearTracks();
        _skeFk.state.ClearTracks();
        switch (step)
        {
            case 1:
                // In each step, the character with the one-shot animation plays it while the other
                // loops a standby.
                _skeEm.state.SetAnimation(0, "1", false);
                _skeFk.state.SetAnimation(0, "1.4.5_standby", true);
                break;

            case 2:
                _skeEm.state.SetAnimation(0, "1standby", true);
                _skeFk.state.SetAnimation(0, "1", false);
                break;

            case 3:
                _skeEm.state.SetAnimation(0, "2", false);
                _skeFk.state.SetAnimation(0, "2.3_standby", true);
                break;

            case 4:
                _skeEm.state.SetAnimation(0, "2standby", true);
                _skeFk.state.SetAnimation(0, "2", false);
                break;

            case 5:
                _skeFk.state.SetAnimation(0, "3", false);
                _skeEm.state.SetAnimation(0, "2standby", true);
                break;

            case 6:
                _skeEm.state.SetAnimation(0, "3", false);
                _skeFk.state.SetAnimation(0, "2.3_standby", true);
                break;

            case 7:
                _skeEm.state.SetAnimation(0, "3standby", true);
                _skeFk.state.SetAnimation(0, "4", false);
                break;

            case 8:
                _skeEm.state.SetAnimation(0, "4", false);
                _skeFk.state.SetAnimation(0, "1.4.5_standby", true);
                break;

            case 9:
                _skeEm.state.SetAnimation(0, "4standby", true);
                _skeFk.state.SetAnimation(0, "5", false);
                break;

            case 10:
                _skeEm.state.SetAnimation(0, "5", false);
                break;
        }
    }

    private void dialogStopCallB(int step)
    {
        switch (step)
        {
            case 1:
                // After step 1, Fk returns to its recorded spot and Em moves 1 unit right of hers;
                // dialogFinish later moves Em back.
                _skeFk.transform.DOLocalMove(_skeFkPos, 0.4f);

                _skeEm.transform.DOLocalMove(new Vector3(_skeEmPos.x + 1, _skeEmPos.y, _skeEmPos.z), 0.4f);

                break;

            case 9:

                // DOLocalMoveX targets a local x of -10 itself, not 10 units left of the current
                // x.
                _skeFk.transform.DOLocalMoveX(-10, 0.5f);

                break;

            case 10:
                _skeEm.state.ClearTracks();
                // Replays 3standby once instead of looping.
                _skeEm.state.SetAnimation(0, "3standby", false);
                break;
        }
    }

    void dialogFinish()
    {


        // Play only starts once Em's return tween completes.
        _skeEm.transform.DOLocalMove(_skeEmPos, 0.4f).OnComplete(() =>
        {
            beganPlay();
        });
    }

    void beganPlay()
    {

        // The dirt swap happens before the UI buttons and tool plate appear.
        hideEmModelSlotAndShowDirt();


        showGameUI();
    }


    void showGameUI()
    {
        UIButtonShow.ShowUIButton();


        toolsPlate.popTools();
    }

    // 一级道具开始使用时发送消息
    public void onToolStarted(BaseTool tool)
    {
        // Zooms to 1.2 and shifts down 1.5 only when not already zoomed, so repeated start
        // messages don't restart the tween. z is kept at 50.
        if (transform.localScale.x < 1.2f)
        {
            transform.DOScale(new Vector3(1.2f, 1.2f, 1), 0.3f);
            transform.DOLocalMove(new Vector3(0, -1.5f, 50f), 0.3f);
        }
    }

    // 一级道具使用完成时发送消息
    public void onToolEnded(BaseTool tool)
    {
        // Returns to scale 1 at (0, 0, 50); the two bubble completion handlers use the same reset.
        if (transform.localScale.x > 1)
        {
            transform.DOScale(new Vector3(1f, 1f, 1), 0.3f);
            transform.DOLocalMove(new Vector3(0, 0, 50f), 0.3f);
        }
    }

    // 二级小部件识别到使用一级道具开始工作 的消息
    public void OnBubbleToolAdd(BubbleTool tool)
    {
        print("Add==" + tool.progress);
    }

    // 二级小部件识别到使用一级道具完成工作 的消息
    public void OnBubbleToolAddComplete(BubbleTool tool)
    {
        print("finish");

        if (transform.localScale.x > 1)
        {
            transform.DOScale(new Vector3(1f, 1f, 1), 0.3f);
            transform.DOLocalMove(new Vector3(0, 0, 50f), 0.3f);
        }

        // Hands the bubble tool's bubbles to the tool1_1 remover so it works on the same set.
        BaseTool tool1_1 = _UICanver.getTool("tool1_1");
        tool1_1.GetComponent<BubbleRemoveTool>()._bubble = tool.bubbles;

        StartCoroutine(enableTool1());
    }

    private IEnumerator enableTool1()
    {
        yield return new WaitForSeconds(0.5f);
        BaseTool tool = _UICanver.getTool("tool1");
        // Drag is disabled before the shrink and is not re-enabled when tool1 comes back in
        // hideTool1_1.
        tool.transform.GetComponent<UGUIDrag>().enabled=false;

        tool.transform.DOScale(new Vector3(0, 0, 1), 0.4f).OnComplete(() =>
        {
            tool.gameObject.SetActive(false);

        });


        // tool1_1 grows to full size while tool1 shrinks, and the face dirt sprite fades out over
        // 0.6 s.
        showRemoveTool();

        hideFaceDirty();
    }

    private void hideFaceDirty()
    {
        _faceDirt.GetComponent<SpriteRenderer>().DOFade(0, 0.6f);
    }

    private void showRemoveTool()
    {
        BaseTool tool1_1 = _UICanver.getTool("tool1_1");


        tool1_1.transform.DOScale(new Vector3(1, 1, 1), 0.4f);

    }

    // 二级小部件识别到使用二级级道具开始工作 的消息
    public void OnBubbleRemoveComplete(BubbleRemoveTool tool)
    {
        AudioManager.Instance.PlaySoundEffect("CommonVo/fresh");

        if (transform.localScale.x > 1)
        {
            transform.DOScale(new Vector3(1f, 1f, 1), 0.3f);
            transform.DOLocalMove(new Vector3(0, 0, 50f), 0.3f);
        }

        // After a 0.5 s pause, tool1_1 is shrunk and deactivated, tool1 comes back, and the finish
        // check runs.
        StartCoroutine(hideTool1_1());
    }

    private IEnumerator hideTool1_1()
    {
        yield return new WaitForSeconds(0.5f);

        BaseTool tool1_1 = _UICanver.getTool("tool1_1");
        tool1_1.transform.DOScale(new Vector3(0, 0, 1), 0.4f).OnComplete(() =>
        {
            tool1_1.gameObject.SetActive(false);

        });

        BaseTool tool1 = _UICanver.getTool("tool1");
        // The earlier shrink callback deactivated tool1, so it must be activated before it can
        // scale back to 1.
        tool1.gameObject.SetActive(true);

        tool1.transform.DOScale(new Vector3(1, 1, 1), 0.4f);

        checkToolFinish();
    }

    // 一级道具加工部件清理部件完成时发送消息
    public void onClothDirtCleanfinish(BaseTool tool)
    {
        StartCoroutine(enableTool2());
    }

    /// <summary>
    /// The tool2 to tool5 handlers share one pattern: wait 0.5 s, disable that tool's UGUIDrag,
    /// then run the finish check.
    /// </summary>
    private IEnumerator enableTool2()
    {
        yield return new WaitForSeconds(0.5f);
        BaseTool tool = _UICanver.getTool("tool2");
        tool.transform.GetComponent<UGUIDrag>().enabled = false;

        checkToolFinish();
    }

    public void onCatchFinish(BaseTool tool)
    {
        StartCoroutine(enableTool3());
    }

    public void catchOneEvent()
    {
        AudioManager.Instance.PlaySoundEffect("Tools/ouch");
    }

    private IEnumerator enableTool3()
    {
        yield return new WaitForSeconds(0.5f);
        BaseTool tool = _UICanver.getTool("tool3");
        tool.transform.GetComponent<UGUIDrag>().enabled = false;

        checkToolFinish();
    }

    public void onCombFinish(BaseTool tool)
    {
        AudioManager.Instance.PlaySoundEffect("Level_2/t4Ok, much better");

        StartCoroutine(enableTool4());
    }

    private IEnumerator enableTool4()
    {
        yield return new WaitForSeconds(0.5f);
        BaseTool tool = _UICanver.getTool("tool4");
        tool.transform.GetComponent<UGUIDrag>().enabled = false;

        checkToolFinish();
    }

    // 一级道具画艺术件完成时发送消息
    public void onPaintFinish(BaseTool tool)
    {
        StartCoroutine(enableTool5());
    }

    private IEnumerator enableTool5()
    {
        yield return new WaitForSeconds(0.5f);
        BaseTool tool = _UICanver.getTool("tool5");
        tool.transform.GetComponent<UGUIDrag>().enabled = false;

        checkToolFinish();
    }

    void checkToolFinish()
    {
        bool allToolFinish = true;
        // i runs from 1 to 5, so exactly tool1 to tool5 are checked. Every tool is looked up, even
        // after an unfinished one is found.
        for (int i = 1; i < 6; i++)
        {
            BaseTool tool = _UICanver.getTool("tool" + i);
            if (!tool.toolFinished)
            {
                allToolFinish = false;
            }
        }

        if (allToolFinish)
        {
            toolsPlate.hideTools(0.3f);

            _notebook.ShowNote();
            // StoryNoteContral raises OnPlayEnd and then clears it, so this subscription fires
            // once at the end of the notebook.
            _notebook.OnPlayEnd += LevelAllFinish;
        }
    }

    private void LevelAllFinish()
    {

        StartCoroutine(levelFinish());
    }

    private IEnumerator levelFinish()
    {
        // After 2.3 s, the level particles appear, the map position is saved for the current level
        // id, and the Map scene is loaded with the arguments true and 1.9.
        yield return new WaitForSeconds(2.3f);
        showParticlesLevel(transform.position);
        GameData.Instance.setCharacterPosition(GameData.Instance.CurrentLevelId);

        MySceneManager.Instance.replaceSceneNoAds("Map", true, 1.9f);

        AudioManager.Instance.PlaySoundEffect("UI/levelFinish");
    }

    protected void showParticlesLevel(Vector3 pos)
    {
        // Parents the prefab under /Canvas without keeping its world position, then places it at
        // pos in world space.
        GameObject gameParticles = Instantiate(Resources.Load<GameObject>("particles_finishlevel"));
        gameParticles.transform.SetParent(GameObject.Find("/Canvas").transform, false);
        gameParticles.transform.position = pos;
    }

}
