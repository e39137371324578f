/*
 * Drives the level 1 lab scene. At Start it hides chosen Spine slots on every bottle, the
 * explosion and the spa model; once beganGame runs, it waits 0.3 s, shows the level pop and then
 * hands out the tools. Tools 1, 2, 3 and 5 each tween onto the "Path" child of a fixed bottle in 1
 * s and reveal slots there, while tool 4 does the same on whatever bottle its collider belongs to.
 * Each tool's finish method disables that tool's drag 0.5 s later; tools 2 to 5 then call
 * checkAllToolfinish. When all five report toolFinished, the explosion, the spa model's dirt and
 * the return to the Map scene play in timed steps.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

/// <summary>
/// 第一关界面交互
/// </summary>
public class L1LabContent : MonoBehaviour {
    /// <summary>
    /// Tool lookups go through this UI manager by toolName ("tool1" to "tool5"); each name used
    /// here must be registered, because the returned tool is used without a null check.
    /// </summary>
    public L1LabUI _UICanver;
    public ToolsPlate   toolsPlate;
    public Spine.Unity.SkeletonAnimation _skeBottleVolcano;
    public Spine.Unity.SkeletonAnimation _skeBottle1;
    public Spine.Unity.SkeletonAnimation _skeBottle2;
    public Spine.Unity.SkeletonAnimation _skeBottle3;
    public Spine.Unity.SkeletonAnimation _skeBottle4;
    public Spine.Unity.SkeletonAnimation _skeBigBang;
    /// <summary>
    /// Hidden when the explosion starts so it no longer shows over the scene.
    /// </summary>
    public Transform                    _pointer;
    public Spine.Unity.SkeletonAnimation _skeSpaModel;
    /// <summary>
    /// Only ever faded up to full opacity, 1.8 s into the explosion; its starting alpha comes from
    /// the scene.
    /// </summary>
    public SpriteRenderer                _deskDirty;

    void Start(){
        // Runs before any tool can act, so every slot revealed later starts at alpha 0.
        preHide();
    }

    //各工具初始隐藏
    private void preHide(){
        prehideBottleVolcano();
        prehideBottle1();   prehideBottle2();  prehideBottle3();
        prehideBottle4();   prehideBigBang();  preHideSpaModel();
        disableTool2();
    }

    //火山瓶初始隐藏
    private void prehideBottleVolcano() {
        // Alpha 0 hides a slot but keeps its attachment, so the pour steps can show it again by
        // setting A to 1; each named slot must exist, since FindSlot's result is used directly.
        _skeBottleVolcano.skeleton.FindSlot("water").A = 0;
        _skeBottleVolcano.skeleton.FindSlot("liquid1").A = 0;
        _skeBottleVolcano.skeleton.FindSlot("liquid2").A = 0;
        // The volcano bottle stays inactive until tool1finish activates it.
        _skeBottleVolcano.gameObject.SetActive(false);
    }

    private void prehideBottle1() {
        // Bottles 1 to 3 use the same slot names that tool 4's pour and reveal steps set on
        // whichever bottle it hits.
        _skeBottle1.skeleton.FindSlot("water").A = 0;
        _skeBottle1.skeleton.FindSlot("liquid1").A = 0;
        _skeBottle1.skeleton.FindSlot("liquid2").A = 0;
        _skeBottle1.skeleton.FindSlot("1").A = 0;
        _skeBottle1.skeleton.FindSlot("5").A = 0;
        _skeBottle1.skeleton.FindSlot("funnel1").A = 0;
    }

    private void prehideBottle2() {
        _skeBottle2.skeleton.FindSlot("water").A = 0;
        _skeBottle2.skeleton.FindSlot("liquid1").A = 0;
        _skeBottle2.skeleton.FindSlot("liquid2").A = 0;
        _skeBottle2.skeleton.FindSlot("1").A = 0;
        _skeBottle2.skeleton.FindSlot("5").A = 0;
        _skeBottle2.skeleton.FindSlot("funnel1").A = 0;
    }

    private void prehideBottle3() {
        _skeBottle3.skeleton.FindSlot("water").A = 0;
        _skeBottle3.skeleton.FindSlot("liquid1").A = 0;
        _skeBottle3.skeleton.FindSlot("liquid2").A = 0;
        _skeBottle3.skeleton.FindSlot("1").A = 0;
        _skeBottle3.skeleton.FindSlot("5").A = 0;
        _skeBottle3.skeleton.FindSlot("funnel1").A = 0;
    }
    private void prehideBottle4() {
        // Bottle 4 has its own slot set, the digit and soda_ash slots that tool 5's pour reveals.
        _skeBottle4.skeleton.FindSlot("1").A = 0;
        _skeBottle4.skeleton.FindSlot("4").A = 0;
        _skeBottle4.skeleton.FindSlot("9").A = 0;
        _skeBottle4.skeleton.FindSlot("soda_ash1").A = 0;
        _skeBottle4.skeleton.FindSlot("soda_ash2").A = 0;
        _skeBottle4.skeleton.FindSlot("soda_ash3").A = 0;
        _skeBottle4.skeleton.FindSlot("funnel1").A = 0;
    }
    private void prehideBigBang() {
        // Clearing the tracks keeps the explosion from playing until playBigBang starts it.
        _skeBigBang.state.ClearTracks();
        _skeBigBang.skeleton.FindSlot("instrument").A = 0;
        _skeBigBang.gameObject.SetActive(false);
    }
    private void preHideSpaModel() {
        // These are the same slots showSpaModelDirt turns back on after the explosion.
        _skeSpaModel.skeleton.FindSlot("face_dirty").A = 0;

        _skeSpaModel.skeleton.FindSlot("red_liquid1").A = 0;
        _skeSpaModel.skeleton.FindSlot("red_liquid2").A = 0;
        _skeSpaModel.skeleton.FindSlot("red_liquid3").A = 0;
        _skeSpaModel.skeleton.FindSlot("red_liquid4").A = 0;

        _skeSpaModel.skeleton.FindSlot("untidy1").A = 0;
        _skeSpaModel.skeleton.FindSlot("dress/hair/0_1").A = 0;
        _skeSpaModel.skeleton.FindSlot("debris1").A = 0;
        _skeSpaModel.skeleton.FindSlot("debris2").A = 0;
        _skeSpaModel.skeleton.FindSlot("debris3").A = 0;
    }

    /// <summary>
    /// 工具二不能拖动
    /// </summary>
    private void disableTool2() {
        // Tool 2 only becomes draggable in enableTool1, after tool 1 finishes.
        BaseTool tool2 = _UICanver.getTool("tool2");
        tool2.GetComponent<UGUIDrag>().enabled = false;
    }

    public void beganGame() {
        this.StartCoroutine(beganShow());
    }

    private IEnumerator beganShow() {
        yield return new WaitForSeconds(0.3f);

        // Gameplay begins only through this callback of the "Level_1" pop.
        LevelPopManager.ShowLevelPop("Level_1",delegate {
            beganPlay();
        });
    }

    private void beganPlay() {
        UIButtonShow.ShowUIButton();
        toolsPlate.popTools();

        // Track 0 loops the spa model's "3" animation until showSpaModelDirt replaces it with "1".
        _skeSpaModel.state.SetAnimation(0, "3", true);
    }

    #region TOOL 1
    public void tool1finish() {
        // The volcano appears at once, while the drag switch from tool 1 to tool 2 happens 0.5 s
        // later in the coroutine.
        this.StartCoroutine(enableTool1());

        _skeBottleVolcano.gameObject.SetActive(true);
    }

    private IEnumerator enableTool1() {
        yield return new WaitForSeconds(0.5f);
        BaseTool tool1 = _UICanver.getTool("tool1");
        // tool1finish never calls checkAllToolfinish, so tool 1's flag is only read when a later
        // tool's finish runs the check.
        tool1.transform.GetComponent<UGUIDrag>().enabled = false;

        BaseTool tool2 = _UICanver.getTool("tool2");
        tool2.GetComponent<UGUIDrag>().enabled = true;
        // Hiding the Mask child goes with re-enabling drag; disableTool2 only disables drag, so
        // the mask's starting state comes from the scene.
        tool2.transform.Find("Mask").gameObject.SetActive(false);
    }
    #endregion

    #region TOOL 2
    /// <summary>
    /// 工具二整个
    /// </summary>
    public void playPourWater() {
        BaseTool tool2       = _UICanver.getTool("tool2");
        // The tween takes the tool to the volcano bottle's "Path" child in 1 s, and pouring starts
        // only when the tween completes.
        Vector3 endPosition = _skeBottleVolcano.transform.Find("Path").position;

        tool2.transform.DOMove(endPosition, 1).OnComplete(t2ShowPourAnim);
    }

    private void t2ShowPourAnim() {
        _skeBottleVolcano.state.ClearTracks();
        _skeBottleVolcano.state.SetAnimation(0, "animation", false);

        // liquid1 and liquid2 appear with the pour animation, and water follows 0.2 s later in
        // delayShowd.
        _skeBottleVolcano.skeleton.FindSlot("liquid1").A = 1;
        _skeBottleVolcano.skeleton.FindSlot("liquid2").A = 1;

        AudioManager.Instance.PlaySoundEffect("UI/water_pour", 1f, 0.6f);
        this.StartCoroutine(delayShowd());
    }

    private IEnumerator delayShowd() {
        yield return new WaitForSeconds(0.2f);
        _skeBottleVolcano.skeleton.FindSlot("water").A = 1;
    }

    public void tool2finish() {
        // Only liquid1 is hidden; liquid2 and water stay visible as the poured state.
        _skeBottleVolcano.skeleton.FindSlot("liquid1").A = 0;

        this.StartCoroutine(enableTool2());
    }

    private IEnumerator enableTool2() {
        // The 0.5 s wait runs before drag is cut and completion is checked.
        yield return new WaitForSeconds(0.5f);
        BaseTool tool2 = _UICanver.getTool("tool2");
        tool2.transform.GetComponent<UGUIDrag>().enabled = false;

        //检查是否所有工具都工作完成
        checkAllToolfinish();
    }
    #endregion

    #region TOOL 3

    public void T3playPourWater() {
        BaseTool tool3 = _UICanver.getTool("tool3");
        Vector3 endPosition = _skeBottle1.transform.Find("Path").position;

        // Follows the same steps as tool 2, but on bottle 1; its reveal also shows the "1", "5"
        // and funnel1 slots 0.2 s after the pour.
        tool3.transform.DOMove(endPosition, 1).OnComplete(t3ShowPourAnim);
    }

    private void t3ShowPourAnim() {
        _skeBottle1.state.ClearTracks();
        _skeBottle1.state.SetAnimation(0, "animation", false);

        _skeBottle1.skeleton.FindSlot("liquid1").A = 1;
        _skeBottle1.skeleton.FindSlot("liquid2").A = 1;

        AudioManager.Instance.PlaySoundEffect("UI/water_pour", 1f, 0.6f);
        this.StartCoroutine(t3delayShowd());
    }

    private IEnumerator t3delayShowd() {
        yield return new WaitForSeconds(0.2f);
        _skeBottle1.skeleton.FindSlot("water").A = 1;
        _skeBottle1.skeleton.FindSlot("1").A = 1;    _skeBottle1.skeleton.FindSlot("5").A = 1;
        _skeBottle1.skeleton.FindSlot("funnel1").A = 1;
    }

    public void tool3finish() {
        // As with tool 2, only liquid1 is hidden at finish.
        _skeBottle1.skeleton.FindSlot("liquid1").A = 0;

        this.StartCoroutine(enableTool3());
    }

    private IEnumerator enableTool3() {
        yield return new WaitForSeconds(0.5f);
        BaseTool tool3 = _UICanver.getTool("tool3");
        tool3.transform.GetComponent<UGUIDrag>().enabled = false;

        checkAllToolfinish();
    }
    #endregion

    #region TOOL 4
    public void T4playPourWater(Collider2D col) {
        // The collider's GameObject supplies both the target skeleton and its "Path" child, so
        // tool 4 can pour into any bottle that has both.
        Spine.Unity.SkeletonAnimation skeTemp = col.GetComponent<Spine.Unity.SkeletonAnimation>();
        BaseTool tool4 = _UICanver.getTool("tool4");
        Vector3 endPosition = skeTemp.transform.Find("Path").position;

        // The lambda captures col, so the pour acts on the bottle that was hit rather than on a
        // fixed field.
        tool4.transform.DOMove(endPosition, 1).OnComplete(() => {
            t4ShowPourAnim(col);
        });
    }

    private void t4ShowPourAnim(Collider2D col) {
        Spine.Unity.SkeletonAnimation skeTemp = col.GetComponent<Spine.Unity.SkeletonAnimation>();
        // If the collider has no SkeletonAnimation, no animation, sound or reveal runs.
        if (skeTemp) {
            skeTemp.state.ClearTracks();
            skeTemp.state.SetAnimation(0, "animation", false);

            skeTemp.skeleton.FindSlot("liquid1").A = 1;
            skeTemp.skeleton.FindSlot("liquid2").A = 1;

            AudioManager.Instance.PlaySoundEffect("UI/water_pour", 1, 0.6f);
            this.StartCoroutine(t4delayShowd(skeTemp));
        }
    }

    /// <summary>
    /// 根据不同瓶内液体颜色不同，显示不同的水
    /// </summary>
    /// <param name="skeTemp"></param>
    private IEnumerator t4delayShowd(Spine.Unity.SkeletonAnimation skeTemp) {
        yield return new WaitForSeconds(0.2f);
        // Reveals on the bottle passed in, using the bottle 1 to 3 slot names; only tool 4's
        // reveal adds the "wow" sound.
        skeTemp.skeleton.FindSlot("water").A = 1;
        skeTemp.skeleton.FindSlot("1").A  = 1;    
        skeTemp.skeleton.FindSlot("5").A = 1;
        skeTemp.skeleton.FindSlot("funnel1").A = 1;

        AudioManager.Instance.PlaySoundEffect("CommonVo/wow", 1f, 1.2f);
    }

    public void finishOnce(Collider2D col) {
        Spine.Unity.SkeletonAnimation skeTemp = col.GetComponent<Spine.Unity.SkeletonAnimation>();
        // Per-bottle finish for tool 4: it hides that bottle's liquid1 and leaves the tool
        // draggable; tool4finish is what disables it and runs the check.
        skeTemp.skeleton.FindSlot("liquid1").A = 0;
    }

    public void tool4finish() {
        this.StartCoroutine(enableTool4());
    }

    private IEnumerator enableTool4() {
        yield return new WaitForSeconds(0.5f);
        BaseTool tool4 = _UICanver.getTool("tool4");
        tool4.transform.GetComponent<UGUIDrag>().enabled = false;

        checkAllToolfinish();
    }
    #endregion

    #region TOOL 5
    public void T5playPourWater() {
        BaseTool tool5        = _UICanver.getTool("tool5");
        Vector3 endPosition = _skeBottle4.transform.Find("Path").position;

        tool5.transform.DOMove(endPosition, 1).OnComplete(t5ShowPourAnim);
    }

    private void t5ShowPourAnim() {
        _skeBottle4.state.ClearTracks();
        _skeBottle4.state.SetAnimation(0, "animation", false);

        // Tool 5 reveals the three soda_ash slots at once and the digit and funnel slots 0.2 s
        // later, with a different sound from the water pours.
        _skeBottle4.skeleton.FindSlot("soda_ash1").A = 1;
        _skeBottle4.skeleton.FindSlot("soda_ash2").A = 1;
        _skeBottle4.skeleton.FindSlot("soda_ash3").A = 1;

        AudioManager.Instance.PlaySoundEffect("Tools/eyebrow_use", 1, 0.6f);
        this.StartCoroutine(t5delayShowd());
    }

    private IEnumerator t5delayShowd() {
        yield return new WaitForSeconds(0.2f);
        _skeBottle4.skeleton.FindSlot("1").A  = 1;      
        _skeBottle4.skeleton.FindSlot("4").A  = 1;      
        _skeBottle4.skeleton.FindSlot("9").A  = 1;    
        _skeBottle4.skeleton.FindSlot("funnel1").A = 1;
    }

    public void tool5finish() {
        // Only soda_ash1 is hidden at finish; soda_ash2, soda_ash3 and the digits stay visible.
        _skeBottle4.skeleton.FindSlot("soda_ash1").A = 0;

        this.StartCoroutine(enableTool5());
    }

    private IEnumerator enableTool5() {
        yield return new WaitForSeconds(0.5f);
        BaseTool tool5 = _UICanver.getTool("tool5");
        tool5.transform.GetComponent<UGUIDrag>().enabled = false;

        checkAllToolfinish();
    }
    #endregion

    /// <summary>
    /// 检查工具是否全部工作完成
    /// </summary>
    public void checkAllToolfinish() {
        bool isFinished = true;
        // Checks "tool1" to "tool5" (i runs from 1 to 5); any tool with toolFinished false blocks
        // the explosion. For example, if tool 1's flag is still false, tool 5 finishing does
        // nothing until a later finish call repeats the check.
        for (int i = 1; i < 6; i++) {
            BaseTool tool = _UICanver.getTool("tool"+i);
            if (!tool.toolFinished) {
                isFinished = false;
            }
        }

        if (isFinished) {
            this.StartCoroutine(playBigBang());
        }
    }

    private IEnumerator playBigBang() {
        // Timeline from here: a 0.8 s wait, then the explosion and its sound; 1.8 s later the desk
        // dirt fades in over 0.3 s and the spa model gets dirty; levelFinish then waits 3 s before
        // leaving for the Map scene.
        yield return new WaitForSeconds(0.8f);

        // The pointer and the volcano bottle are hidden so the explosion skeleton takes their
        // place.
        _pointer.gameObject.SetActive(false);
        _skeBottleVolcano.gameObject.SetActive(false);

        _skeBigBang.gameObject.SetActive(true);
        // Tracks are cleared before SetAnimation, so the non-looping "animation" plays from its
        // start.
        _skeBigBang.state.ClearTracks();
        _skeBigBang.state.SetAnimation(0, "animation", false);

        AudioManager.Instance.PlaySoundEffect("Level_1/boom", 1f, 1.3f);

        yield return new WaitForSeconds(1.8f);
        _deskDirty.DOFade(1, 0.3f);

        showSpaModelDirt();

    }

    private void showSpaModelDirt() {
        AudioManager.Instance.PlaySoundEffect("Level_1/Oh,no", 1f, 0.7f);
        // Turns on exactly the slots preHideSpaModel hid, then swaps the spa model's looping
        // animation to "1".
        _skeSpaModel.skeleton.FindSlot("face_dirty").A = 1;

        _skeSpaModel.skeleton.FindSlot("red_liquid1").A = 1;
        _skeSpaModel.skeleton.FindSlot("red_liquid2").A = 1;
        _skeSpaModel.skeleton.FindSlot("red_liquid3").A = 1;
        _skeSpaModel.skeleton.FindSlot("red_liquid4").A = 1;

        _skeSpaModel.skeleton.FindSlot("untidy1").A = 1;
        _skeSpaModel.skeleton.FindSlot("dress/hair/0_1").A = 1;

        _skeSpaModel.skeleton.FindSlot("debris1").A = 1;
        _skeSpaModel.skeleton.FindSlot("debris2").A = 1;
        _skeSpaModel.skeleton.FindSlot("debris3").A = 1;

        _skeSpaModel.state.SetAnimation(0, "1", true);

        this.StartCoroutine(levelFinish());
    }

    private IEnumerator levelFinish() {
        // The 3 s wait keeps the dirty state on screen before the finish particles and the scene
        // change.
        yield return new WaitForSeconds(3);

        showParticlesLevel(this.transform.position);

        // The character's map position is set from the current level id before the scene is
        // replaced with "Map".
        GameData.Instance.setCharacterPosition(GameData.Instance.CurrentLevelId);
        MySceneManager.Instance.replaceSceneNoAds("Map", true, 1.9f);

        AudioManager.Instance.PlaySoundEffect("UI/levelFinish");
    }

    protected void showParticlesLevel(Vector3 pos) {
        // Loads "particles_finishlevel" from Resources and parents it under the root object
        // "Canvas", which must exist; because the position is set after parenting, pos is applied
        // in world space.
        GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("particles_finishlevel"));
        obj.transform.SetParent(GameObject.Find("/Canvas").transform, false);
        obj.transform.position = pos;
    }
}
