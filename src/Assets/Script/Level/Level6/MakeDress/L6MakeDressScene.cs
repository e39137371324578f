/*
 * Runs a two-stage makeover level: a dialog with one character model, then a makeup stage on a
 * face skeleton, then a dressing stage on a body skeleton, and finally a story note before
 * returning to the map. Control starts at beganGame, passes through the dialog callbacks to
 * dressOutMakeIn and beganPlay, and then advances only when tool completion checks pass: makeup
 * tools 1 to 3 unlock tools 4 to 6, all six open the dress stage, and all five dress tools end the
 * level. Each second-level panel (eye shadow, lip gloss, hair, tops, bottoms, shoes, bags) follows
 * one pattern. A hover handler loads the panel and wires each item's paste event. A paste handler
 * swaps Spine slot textures through asynchronous loads. A select handler closes the panel,
 * re-enables the zone colliders and finishes the tool after a delay. All panels share the paste
 * debounce flag, the single selection border and, for several panels, one voice gate, so the
 * timing of one panel affects the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using UnityEngine.UI;

/// <summary>
/// None of the public methods are called within this class; the level's own flow begins when
/// something calls beganGame, and the other public methods act as event targets for the tools.
/// </summary>
public class L6MakeDressScene : MonoBehaviour
{
    public L6MakeDressUi _l6UI;
    public ToolsPlate _makeToolsPlate;
    public SkeletonAnimation _makeModel;  //脸模型
    public SkeletonAnimation _dressDialogModel;
    /// <summary>
    /// Found under the dialog model in dialogDressModel. The dialog only opens once the slide-in
    /// tween completes, so this is set before any dialog step callback can scale it.
    /// </summary>
    Transform _brDialogHead;

    public SecondTools secondTools;  //二级工具栏
    /// <summary>
    /// A single highlight object, created on the first accepted paste and then re-parented to
    /// whichever second-level item was pasted last, across every panel in both stages.
    /// </summary>
    GameObject _selectedBorder;

    public DressChangeSlotTexContral _makeSkeChange;

    public Transform eyeShadowZone;  //眼影粘贴区域
    public Transform eyeLinerZone;   //眼线区域
    public Transform eyeLashZone;    //睫毛区域
    public Transform lipgrossZone;    //唇彩区域

    public Transform _glasses;
    /// <summary>
    /// Records the glasses' starting local position in preHide; _glassHandPos holds the hand's
    /// starting local position so beganPlay can tween the hand back to it after preHide moves it
    /// aside.
    /// </summary>
    Vector3 _glassPos;
    Vector3 _glassHandPos;


    private FingerTips m_fingerTips;
    public Transform _bubbleShowerPath;

    /// <summary>
    /// A paste debounce shared by every paste handler. It is set when a paste is accepted and
    /// cleared 0.3 s later by resetChanging, so any paste on any panel inside that window is
    /// ignored.
    /// </summary>
    bool _ischanging;
    /// <summary>
    /// A voice gate shared by the eye shadow, hair, tops and bottoms pastes, cleared 3.6 s later by
    /// reset2ndToolVo; the lips, shoes and bags pastes each use their own flag with a 2.6 s reset.
    /// </summary>
    bool _play2ndtoolvo;
    bool isLipsVoplaying;

    public ToolsPlate _dressToolPlate;
    public SkeletonAnimation _dressModel;
    public DressChangeSlotTexContral _dressSkeChange;

    public Transform _hairZone;           //头发粘贴区域
    public Transform _topZone;            //上衣粘贴区域
    public Transform _bottomZone;         //下装粘贴区域
    public Transform _shoesZone;          //鞋子区域
    public Transform _bagsZone;             //包包区域
    /// <summary>
    /// The value 255 means nothing has been picked yet, because item indexes start at 1. The paste
    /// handlers compare against these values to skip reloading the same item, and the tops and
    /// bottoms handlers test for 255 to fill in the other garment.
    /// </summary>
    int _hairIndexTemp = 255;           //头发序号
    int _TopIndexTemp = 255;            //上衣序号
    int _BottomIndexTemp = 255;         //下装序号
    int _ShoesIndexTemp = 255;          //鞋子序号
    int _BagIndexTemp = 255;            //包包序号
    bool isShoesVoplaying;
    bool isbagVoplaying;


    /// <summary>
    /// Fetched lazily by changeBagTex on its first call and reused after that.
    /// </summary>
    SpriteRenderer _handBagSpr;


    public StoryNoteContral _storyNote;  //剧情

    /// <summary>
    /// The screen event is sent before preHide, so it is reported even though the game itself waits
    /// for beganGame.
    /// </summary>
    void Start()
    {
        EventHelper.sendScreenEvent("comb1.0_core_dressup", false);

        preHide();
    }

    /// <summary>
    /// Waits 0.4 s through beganShow before the dialog model slides in.
    /// </summary>
    public void beganGame()
    {
        StartCoroutine(beganShow());
    }

    /// <summary>
    /// Sets the alpha of three makeup slots to 0 and swaps in an empty eye shadow texture, so the
    /// face starts bare. The texture swap finishes asynchronously.
    /// </summary>
    void preHide()
    {
        _makeModel.skeleton.FindSlot("foundation").a = 0;
        _makeModel.skeleton.FindSlot("glasses").a = 0;
        _makeModel.skeleton.FindSlot("eyebrow2").a = 0;
        changeMakeSlotTex("eye_shadow", "L6MakeDress/emptyskin.png");

        Transform tranHand = _glasses.Find("hand");
        _glassPos = _glasses.localPosition;
        _glassHandPos = tranHand.localPosition;
        // Only x changes, to 10, the same local x the scene uses to move models aside. Because y
        // and z are kept, beganPlay can tween the hand straight back to _glassHandPos.
        tranHand.localPosition = new Vector3(10,_glassHandPos.y,_glassHandPos.z);

    }

    IEnumerator beganShow()
    {
        yield return new WaitForSeconds(0.4f);

        dialogDressModel();
    }

    /// <summary>
    /// Plays standby once, then slides the dialog model's parent to the origin over 0.5 s. Only
    /// after that does the dialog open, with dialogFinish as the end handler and the play and stop
    /// callbacks for each step.
    /// </summary>
    void dialogDressModel()
    {
        _dressDialogModel.state.SetAnimation(0, "0/1/2standby", false);
        _dressDialogModel.transform.parent.DOLocalMove(new Vector3(0, 0, 0), 0.5f).OnComplete(() =>
        {
            DialogPopManager.Show("DialogConfigLevel_5", dialogFinish, dialogPlayCallB, dialogStopCallB);
        });

        _brDialogHead = _dressDialogModel.transform.Find("head_portrait");
    }

    /// <summary>
    /// Tracks are cleared first, so each step's animation replaces the previous one outright. Odd
    /// steps 1, 3 and 5 grow the head portrait and loop standby, while even steps 2, 4 and 6 play
    /// one-shot animations. Any other step number leaves the model with no animation after the
    /// clear.
    /// </summary>
    void dialogPlayCallB(int step)
    {
        _dressDialogModel.state.ClearTracks();
        switch (step)
        {
            case 1:
                _brDialogHead.DOScale(Vector3.one, 0.3f);
                _dressDialogModel.state.SetAnimation(0, "0/1/2standby", true);
                break;
            case 2:
                _dressDialogModel.state.SetAnimation(0, "1_1", false);
        		break;
            case 3:
                _brDialogHead.DOScale(Vector3.one, 0.3f);
                _dressDialogModel.state.SetAnimation(0, "0/1/2standby", true);
                break;
            case 4:
                _dressDialogModel.state.SetAnimation(0, "2", false);
        		break;
            case 5:
                _brDialogHead.DOScale(Vector3.one, 0.3f);
                _dressDialogModel.state.SetAnimation(0, "0/1/2standby", true);
                break;
            case 6:
                 _dressDialogModel.state.SetAnimation(0, "3", false);
        		break;
        }
    }
    /// <summary>
    /// This mirrors the odd steps of dialogPlayCallB by shrinking the head portrait back to zero.
    /// Even and unknown steps do nothing here.
    /// </summary>
    void dialogStopCallB(int step)
    {
        switch (step)
        {
            
            case 1:
                _brDialogHead.DOScale(Vector3.zero, 0.3f);
                break;
            case 3:
                _brDialogHead.DOScale(Vector3.zero, 0.3f);
                break;
            case 5:
                _brDialogHead.DOScale(Vector3.zero, 0.3f);
                break;
        }


    }
    void dialogFinish()
    {
        dressOutMakeIn();
    }
     /// <summary>
     /// The dialog model moves to x = 10 over 0.5 s. The makeup model starts at 0.3 s and lands at
     /// x = 0.56 at 0.9 s, so the two moves overlap for 0.2 s. beganPlay runs only after the makeup
     /// model arrives.
     /// </summary>
     void dressOutMakeIn()
    {
        _dressDialogModel.transform.parent.DOLocalMove(new Vector3(10, 0, 0), 0.5f);
        _makeModel.transform.DOLocalMoveX(0.56f, 0.6f).SetDelay(0.3f).OnComplete(() =>
        {
            beganPlay();
        });
    }

    /// <summary>
    /// Opens the makeup stage. The hand first returns over 0.5 s, and the whole glasses group then
    /// slides to x = 10 over 1 s. Tools 4 to 6 are locked until checkTool1_3Finish releases them.
    /// </summary>
    void beganPlay()
    {
        UIButtonShow.ShowUIButton();
        _makeToolsPlate.popTools();
        Transform tranHand = _glasses.Find("hand");
        tranHand.DOLocalMove(_glassHandPos, 0.5f).OnComplete(()=>
        {
            _glasses.DOLocalMoveX(10, 1f);
        });

        disabletool4_6();
    }

    /// <summary>
    /// The load is asynchronous, so the slot changes inside the callback. If two calls target the
    /// same slot, the texture that loads last wins, which is not always the one requested last.
    /// </summary>
    void changeMakeSlotTex(string slotName, string texPath)
    {
        ResourcesLoader.Instance.loadStreamingAssets<Texture2D>(texPath, obj =>
        {
            _makeSkeChange.changeSlotSkin(slotName, obj as Texture2D);
        });
    }

    /// <summary>
    /// Hides the tooth_socket2 slot while tool1 is being dragged. tool1DragEnd brings it back to
    /// alpha 1 whether or not the drag succeeded.
    /// </summary>
    public void tool1CatchToothPlates()
    {
        _makeModel.skeleton.FindSlot("tooth_socket2").a = 0;
    }
    public void tool1DragEnd()
    {
        _makeModel.skeleton.FindSlot("tooth_socket2").a = 1;
    }
    public void tool1DragSuccess()
    {
        StartCoroutine(tool1Enable());
    }
    /// <summary>
    /// After 0.5 s the tool's drag component is disabled so it cannot be used again. Both
    /// completion checks then run, and each of them reads every tool's toolFinished flag.
    /// </summary>
    IEnumerator tool1Enable()
    {
        yield return new WaitForSeconds(0.5f);
        BaseTool tool1 = _l6UI.getTool("tool1");
        tool1.transform.GetComponent<UGUIDrag>().enabled = false;
        checkMakeFinish();
        checkTool1_3Finish();
    }
    public void tool2finish()
    {
        StartCoroutine(tool2Enable());
    }
    /// <summary>
    /// Same steps as tool1Enable, applied to tool2.
    /// </summary>
    IEnumerator tool2Enable()
    {
        yield return new WaitForSeconds(0.5f);
        BaseTool tool2 = _l6UI.getTool("tool2");
        tool2.transform.GetComponent<UGUIDrag>().enabled = false;
        checkMakeFinish();
        checkTool1_3Finish();
    }

    /// <summary>
    /// Logs the bubble tool's progress only; this does not change any level state.
    /// </summary>
    public void OnBubbleToolAdd(BubbleTool tool)
    {
       
        print("Add==" + tool.progress);
    }
    
    /// <summary>
    /// The bubbles the tool produced are handed to the shower's BubbleRemoveTool, so the shower
    /// clears exactly those bubbles. The shower slides in to x = -120 and then shows a drag hint,
    /// while the tool plate hides so the shower can be used.
    /// </summary>
    public void OnBubbleToolAddComplete(BubbleTool tool)
    {
        print("finish");

        _bubbleShowerPath.DOLocalMoveX(-120, 0.5f).OnComplete(()=> 
        {
            showBubbleShowerHandTips();
        });
        _bubbleShowerPath.Find("toolBubbleShower").GetComponent<BubbleRemoveTool>()._bubble = tool.bubbles;
        _makeToolsPlate.hideTools(0.3f);
        StartCoroutine(enableTool3());
    }

    /// <summary>
    /// Only turns off tool3's dragging after 0.5 s. The completion checks for this step run later,
    /// in hideshowerhead, once the bubbles have been removed.
    /// </summary>
    IEnumerator enableTool3()
    {
        
        yield return new WaitForSeconds(0.5f);
        BaseTool tool3 = _l6UI.getTool("tool3");
        tool3.transform.GetComponent<UGUIDrag>().enabled = false;
    }

    /// <summary>
    /// Shows a hint only if none exists. The start point is offset from the shower by (0.3, -2.7).
    /// The end point is start - (2.1, -1.4), which is 2.1 to the left and 1.4 up; with the shower
    /// at (0, 0) it runs from (0.3, -2.7) to (-1.8, -1.3).
    /// </summary>
    void showBubbleShowerHandTips()
    {
        if (m_fingerTips == null)
        {
            m_fingerTips = FingerTips.Create();
            Vector3 startPos = _bubbleShowerPath.position + new Vector3(0.3f,-2.7f,0);
            Vector3 endPos = startPos - new Vector3(2.1f, -1.4f, 0);

            m_fingerTips.showTips(startPos, endPos, 2f, -1);
        }
    }
    /// <summary>
    /// Destroys the hint on the first drag and clears the reference, so a later
    /// showBubbleShowerHandTips call could create a new one.
    /// </summary>
    public void BubbleShowerDraged()
    {
        if (m_fingerTips != null)
        {
            Destroy(m_fingerTips.gameObject);
            m_fingerTips = null;
        }
    }
    
    /// <summary>
    /// Plays the voice line, brings the tool plate back and stops the drag particles right away.
    /// hideshowerhead then waits 0.4 s before sending the shower out to x = 220 and running the
    /// completion checks.
    /// </summary>
    public void OnBubbleRemoveComplete(BubbleRemoveTool tool)
    {
         AudioManager.Instance.PlaySoundEffect("CommonVo/fresh", 1, 0, true);
        _makeToolsPlate.popTools();

        StartCoroutine(hideshowerhead());
        tool.dragingParticle.Stop();

    }
    IEnumerator hideshowerhead()
    {
        yield return new WaitForSeconds(0.4f);
        _bubbleShowerPath.DOLocalMoveX(220, 0.5f);
        checkMakeFinish();
        checkTool1_3Finish();
    }

    /// <summary>
    /// Runs at the start of play, so tools 4 to 6 begin masked, undraggable and silent.
    /// </summary>
    void disabletool4_6()
    {
        settool4Enable(false); 
        settool5Enable(false); 
        settool6Enable(false); 
    }

    /// <summary>
    /// Checks tool1 to tool3 with no early exit, and getTool must return each of them. When all
    /// three are finished, tools 4 to 6 are unlocked. The method can run several times; repeating
    /// the unlock only sets the same state again.
    /// </summary>
    void checkTool1_3Finish()
    {
        bool finish = true;
        for (int i = 1; i < 4; i++)
        {
            BaseTool tool = _l6UI.getTool("tool" + i);
            if (!tool.toolFinished)
            {
                finish = false;
            }
        }
        if (finish)
        {
            settool4Enable(); 
            settool5Enable(); 
            settool6Enable(); 
        }
    }

    /// <summary>
    /// Unlocking hides the Mask child, enables dragging and sets a click sound. Locking does the
    /// reverse and clears the sound to empty. If getTool returns null, nothing happens.
    /// </summary>
    void settool4Enable(bool tActive = true)
    {   
        BaseTool tool = _l6UI.getTool("tool4");
        if (tool != null)
        {
            if (tActive)
            {
                tool.transform.Find("Mask").gameObject.SetActive(false);
                tool.transform.GetComponent<UGUIDrag>().enabled = true;
                tool.clickToolSoundPath = "Tools/button36";
            }
            else
            {
                tool.transform.Find("Mask").gameObject.SetActive(true);
                tool.transform.GetComponent<UGUIDrag>().enabled = false;
                tool.clickToolSoundPath = string.Empty;
            }
        }
    }

    /// <summary>
    /// Runs only checkMakeFinish, because tool4 is not part of the tool1 to tool3 gate.
    /// </summary>
    public void tool4finish()
    {
        AudioManager.Instance.PlaySoundEffect("Level_5/Wow", 1, 0, true);
        StartCoroutine(tool4Enable());
    }

    IEnumerator tool4Enable()
    {
        yield return new WaitForSeconds(0.5f);
        BaseTool tool4 = _l6UI.getTool("tool4");
        tool4.transform.GetComponent<UGUIDrag>().enabled = false;
        checkMakeFinish();
    }

    /// <summary>
    /// The same lock switch as settool4Enable, applied to tool5.
    /// </summary>
    void settool5Enable(bool tActive = true)
    {   
        BaseTool tool = _l6UI.getTool("tool5");
        if (tool != null)
        {
            if (tActive)
            {
                tool.transform.Find("Mask").gameObject.SetActive(false);
                tool.transform.GetComponent<UGUIDrag>().enabled = true;
                tool.clickToolSoundPath = "Tools/button36";
            }
            else
            {
                tool.transform.Find("Mask").gameObject.SetActive(true);
                tool.transform.GetComponent<UGUIDrag>().enabled = false;
                tool.clickToolSoundPath = string.Empty;
            }
        }
    }
    /// <summary>
    /// Hides the main plate at once and loads the eye shadow panel. Items are numbered from 1 in
    /// child order, and that number names the texture file. Each item pastes into eyeShadowZone and
    /// reports to onShadowPastered.
    /// </summary>
    public void tool5ONHover()
    {
        _makeToolsPlate.hideTools(0);
        Transform tranTool = secondTools.loadSecondTools("2ndTools/EyeShadows");
        ToolsImageLoader imageLoader = tranTool.GetComponent<ToolsImageLoader>();
        imageLoader.OnSelectItem += OnShadowSelectPaster;

        CollisionClickTool [] items = tranTool.GetComponentsInChildren<CollisionClickTool>();
        int iLength = items.Length;
        for (int count = 0; count < iLength; count++)
        {
            CollisionClickTool _shadowTool = items[count];
            _shadowTool.collidersContainer = eyeShadowZone;
            _shadowTool.updateContainer();
            _shadowTool.toolIndex = count+1;
            _shadowTool.OnPastered += onShadowPastered;
            // count 1, 3, 5 and so on means the items with toolIndex 2, 4, 6 and so on are locked
            // behind the decoration store; the odd-numbered items stay free.
            if (count % 2 == 1)
            {
                string lockId = _l6UI.getSecondToolLockId(_shadowTool);
                _l6UI.lockTool(_shadowTool, lockId, StoreManager.MiniStoreType.DECORATION);
                
            }
        }
        secondTools.popTools();
    }

    /// <summary>
    /// Accepts a paste only when no other paste happened in the last 0.3 s. It moves the selection
    /// border onto the pasted item, shows the select button and swaps the eye_shadow texture to
    /// match the item.
    /// </summary>
    public void onShadowPastered(CollisionClickTool tool, Collider2D col)
    {
        if (!_ischanging)
        {
            _ischanging = true;
            // Unity's object truth test is also false once the border object has been destroyed,
            // for example together with a former parent. In that case the else branch builds a new
            // border.
            if (_selectedBorder)
            {
                _selectedBorder.transform.SetParent(tool.transform);
                _selectedBorder.transform.localScale = new Vector3(1f, 1f, 1f);
                _selectedBorder.transform.localPosition = new Vector3(0f, 0f, 0f);
            }
            else
            {
                Sprite sp = Resources.Load<Sprite>("border_");
                _selectedBorder = new GameObject("border_");
                _selectedBorder.AddComponent<Image>().sprite = sp;
                _selectedBorder.transform.SetParent(tool.transform);
                _selectedBorder.transform.localScale = new Vector3(1f, 1f, 1f);
                _selectedBorder.transform.localPosition = new Vector3(0f, 0f, 0f);
            }
            ToolsImageLoader _toolsImg = secondTools.GetComponentInChildren<ToolsImageLoader>();
            if (_toolsImg != null)
            {
                _toolsImg.showSelectBtn();
            }

            // For example, toolIndex 3 loads "L6MakeDress/MakeRes/eye_shadow/3.png".
            changeMakeSlotTex("eye_shadow", "L6MakeDress/MakeRes/eye_shadow/" + tool.toolIndex + ".png");
            StartCoroutine(resetChanging());
            if(!_play2ndtoolvo)
            {
                _play2ndtoolvo = true;
                AudioManager.Instance.PlaySoundEffect("Level_5/You know what I want", 1, 0, true);
                StartCoroutine(reset2ndToolVo());
            }
        }
    }
    /// <summary>
    /// Reopens the shared voice gate after 3.6 s, so the four panels that share it play at most one
    /// line per window.
    /// </summary>
    IEnumerator reset2ndToolVo()
    {
        yield return new WaitForSeconds(3.6f);
        _play2ndtoolvo = false;
    }
    /// <summary>
    /// Ends the 0.3 s paste debounce window for every panel.
    /// </summary>
    IEnumerator resetChanging()
    {
        yield return new WaitForSeconds(0.3f);
        _ischanging = false;
    }

    /// <summary>
    /// Confirms the choice: closes the panel, brings the makeup plate back and turns on every
    /// Collider2D under the zone on active objects. tool5 is finished after 1.1 s.
    /// </summary>
    void OnShadowSelectPaster()
    {
        secondTools.hideTools(0);
        _makeToolsPlate.popTools();

        Collider2D[] allCols = eyeShadowZone.GetComponentsInChildren<Collider2D>();
        foreach (Collider2D col in allCols)
        {
            col.enabled = true;
        }

        StartCoroutine(delayFinish("tool5", 1.1f));
    }

    /// <summary>
    /// Marks the tool finished and shows particles. For tool6 they appear at the lip zone, and for
    /// any other name at the eye shadow zone. checkMakeFinish runs even when the tool is not found.
    /// </summary>
    IEnumerator delayFinish(string toolName, float delay)
    {
        yield return new WaitForSeconds(delay);
        BaseTool tool = _l6UI.getTool(toolName);
        if (tool != null)
        {
            tool.finishTool();
            showToolParticles(toolName == "tool6" ? lipgrossZone.position : eyeShadowZone.position);
        }

        checkMakeFinish();
    }

    /// <summary>
    /// The prefab is parented to /Canvas without keeping its world position and is then moved to
    /// the given world position, together with a shiny sound.
    /// </summary>
    protected void showToolParticles(Vector3 pos)
    {
        GameObject showParticle = GameObject.Instantiate(Resources.Load<GameObject>("1toolstar"));
        showParticle.transform.SetParent(GameObject.Find("/Canvas").transform, false);
        showParticle.transform.position = pos;
        AudioManager.Instance.PlaySoundEffect("UI/shiny", 1, 0, true);
    }

    /// <summary>
    /// The same lock switch as settool4Enable, applied to tool6.
    /// </summary>
    void settool6Enable(bool tActive = true)
    {   
        BaseTool tool = _l6UI.getTool("tool6");
        if (tool != null)
        {
            if (tActive)
            {
                tool.transform.Find("Mask").gameObject.SetActive(false);
                tool.transform.GetComponent<UGUIDrag>().enabled = true;
                tool.clickToolSoundPath = "Tools/button36";
            }
            else
            {
                tool.transform.Find("Mask").gameObject.SetActive(true);
                tool.transform.GetComponent<UGUIDrag>().enabled = false;
                tool.clickToolSoundPath = string.Empty;
            }
        }
    }
    /// <summary>
    /// The same panel setup as tool5ONHover, but for lip gloss. Items paste into lipgrossZone and
    /// report to onLipgrossPastered.
    /// </summary>
    public void tool6ONHover()
    {
        _makeToolsPlate.hideTools(0);
        Transform tranTool = secondTools.loadSecondTools("2ndTools/Lipgross");
        ToolsImageLoader imageLoader = tranTool.GetComponent<ToolsImageLoader>();
        imageLoader.OnSelectItem += OnLipgrossSelectPaster;

        CollisionClickTool[] items = tranTool.GetComponentsInChildren<CollisionClickTool>();
        int iLength = items.Length;
        for (int count = 0; count < iLength; count++)
        {
            CollisionClickTool _tool = items[count];
            _tool.collidersContainer = lipgrossZone;
            _tool.updateContainer();
            _tool.toolIndex = count + 1;
            _tool.OnPastered += onLipgrossPastered;
            if (count % 2 == 1)
            {
                string lockId = _l6UI.getSecondToolLockId(_tool);
                _l6UI.lockTool(_tool, lockId, StoreManager.MiniStoreType.DECORATION);
            }
        }
        secondTools.popTools();
    }
    /// <summary>
    /// Follows the same rules as onShadowPastered but writes the lipstick slot, for example index 2
    /// loads "L6MakeDress/MakeRes/lipstick/2.png". It uses its own 2.6 s voice flag instead of the
    /// shared gate.
    /// </summary>
    public void onLipgrossPastered(CollisionClickTool tool, Collider2D col)
    {
        if (!_ischanging)
        {
            _ischanging = true;
            if (_selectedBorder)
            {
                _selectedBorder.transform.SetParent(tool.transform);
                _selectedBorder.transform.localScale = new Vector3(1f, 1f, 1f);
                _selectedBorder.transform.localPosition = new Vector3(0f, 0f, 0f);
            }
            else
            {
                Sprite sp = Resources.Load<Sprite>("border_");
                _selectedBorder = new GameObject("border_");
                _selectedBorder.AddComponent<Image>().sprite = sp;
                _selectedBorder.transform.SetParent(tool.transform);
                _selectedBorder.transform.localScale = new Vector3(1f, 1f, 1f);
                _selectedBorder.transform.localPosition = new Vector3(0f, 0f, 0f);
            }
            ToolsImageLoader _toolsImg = secondTools.GetComponentInChildren<ToolsImageLoader>();
            if (_toolsImg != null)
            {
                _toolsImg.showSelectBtn();
            }

            changeMakeSlotTex("lipstick", "L6MakeDress/MakeRes/lipstick/" + tool.toolIndex + ".png");
            if(!isLipsVoplaying)
            {
                isLipsVoplaying = true;
                AudioManager.Instance.PlaySoundEffect("Level_5/I like this color", 1, 0, true);
                StartCoroutine(resetLipsVo());
            }
            
            StartCoroutine(resetChanging());
        }
    }

    IEnumerator resetLipsVo()
    {
     	yield return new WaitForSeconds(2.6f);
        isLipsVoplaying = false;
    }

    /// <summary>
    /// Confirms the lip gloss choice in the same way as OnShadowSelectPaster, finishing tool6 after
    /// 1.1 s.
    /// </summary>
    void OnLipgrossSelectPaster()
    {
        secondTools.hideTools(0);
        _makeToolsPlate.popTools();

        Collider2D[] allCols = lipgrossZone.GetComponentsInChildren<Collider2D>();
        foreach (Collider2D col in allCols)
        {
            col.enabled = true;
        }

        StartCoroutine(delayFinish("tool6", 1.1f));
    }


    /// <summary>
    /// Requires tool1 to tool6 all finished, and getTool must return each of them. Every call that
    /// finds them all finished enables the dress plate's UIButtonShow components and starts
    /// showDress.
    /// </summary>
    void checkMakeFinish()
    {
        bool finish = true;
        for (int i = 1; i < 7; i++)
        {
            BaseTool tool = _l6UI.getTool("tool" + i);
            if (!tool.toolFinished)
            {
                finish = false;
            }
        }
        if (finish)
        {
            enableUiButtonShow();

            StartCoroutine(showDress());
        }
    }


    /// <summary>
    /// Resets the dress model: default hair, an empty bag, and four of the bottoms slots emptied so
    /// no garment shows before one is picked.
    /// </summary>
    void preHideDress()
    {
        changeDressSlotTex("dress/hair/0", "L6MakeDress/DressRes/hair/default.png");

        changeDressSlotTex("bags", "L6MakeDress/emptyskin.png");

        changeDressSlotTex("dress/bottoms/0_body10", "L6MakeDress/emptyskin.png");
        changeDressSlotTex("dress/bottoms/0_body7", "L6MakeDress/emptyskin.png");
        changeDressSlotTex("dress/bottoms/0_body11", "L6MakeDress/emptyskin.png");
        changeDressSlotTex("dress/bottoms/0_body8", "L6MakeDress/emptyskin.png");
    }

    void enableUiButtonShow()
    {
        UIButtonShow[] allobj = _dressToolPlate.GetComponentsInChildren<UIButtonShow>();
        foreach (UIButtonShow obj in allobj)
        {
            obj.enabled = true;
        }
    }

    /// <summary>
    /// The texture resets are issued before the 0.5 s wait, giving the asynchronous loads time to
    /// land before the model appears. The makeup model's parent leaves to x = 10, and only then
    /// does the dress model's parent slide in to (0.8, 0, 0).
    /// </summary>
    IEnumerator showDress()
    {
        preHideDress();
        yield return new WaitForSeconds(0.5f);
        UIButtonShow.ShowUIButton();
        _makeToolsPlate.hideTools(0f);
        _dressToolPlate.popTools();
        _makeModel.transform.parent.DOLocalMoveX(10, 0.5f).OnComplete(()=> 
        {
            _dressModel.transform.parent.DOLocalMove(new Vector3(0.8f,0,0), 0.5f);
        });
        _dressModel.state.SetAnimation(0, "0standby", false);

    }

    /// <summary>
    /// A null load result is skipped, so a missing file leaves the slot's current texture in place.
    /// </summary>
    void changeDressSlotTex(string slotName, string texPath)
    {
        ResourcesLoader.Instance.loadStreamingAssets<Texture2D>(texPath, obj =>
        {
            if (obj != null)
                _dressSkeChange.changeSlotSkin(slotName, obj as Texture2D);
        });
    }

    /// <summary>
    /// The dress-stage counterpart of delayFinish: particles appear at the caller's zone position,
    /// and checkDressFinish runs even if the tool is not found.
    /// </summary>
    IEnumerator delayFinishDress(string toolName, float delay, Vector3 pos)
    {
        yield return new WaitForSeconds(delay);
        BaseTool tool = _l6UI.getTool(toolName);
        if (tool != null)
        {
            tool.finishTool();
            showToolParticles(pos);
        }
        checkDressFinish();
    }

    /// <summary>
    /// Loads the hair panel, hiding the dress plate. Items are numbered from 1, and even-numbered
    /// items are locked behind the decoration store.
    /// </summary>
    public void dressTool1ONHover()
    {
        _dressToolPlate.hideTools(0);
        Transform tranTool = secondTools.loadSecondTools("2ndTools/Hair");
        ToolsImageLoader imageLoader = tranTool.GetComponent<ToolsImageLoader>();
        imageLoader.OnSelectItem += OnHairSelectPaster;

        CollisionClickTool[] items = tranTool.GetComponentsInChildren<CollisionClickTool>();
        int iLength = items.Length;
        for (int count = 0; count < iLength; count++)
        {
            CollisionClickTool _tool = items[count];
            _tool.collidersContainer = _hairZone;
            _tool.updateContainer();
            _tool.toolIndex = count + 1;
            _tool.OnPastered += onHairPastered;
            if (count % 2 == 1)
            {
                string lockId = _l6UI.getSecondToolLockId(_tool);
                _l6UI.lockTool(_tool, lockId, StoreManager.MiniStoreType.DECORATION);
                 
            }
        }
        secondTools.popTools();
    }

    /// <summary>
    /// Like the other paste handlers this is debounced, but the texture and the DressData "hair"
    /// entry change only when the index differs from the last one picked. Repeating a paste of the
    /// same item just moves the border.
    /// </summary>
    public void onHairPastered(CollisionClickTool tool, Collider2D col)
    {
        if (!_ischanging)
        {
            _ischanging = true;
            if (_selectedBorder)
            {
                _selectedBorder.transform.SetParent(tool.transform);
                _selectedBorder.transform.localScale = new Vector3(1f, 1f, 1f);
                _selectedBorder.transform.localPosition = new Vector3(0f, 0f, 0f);
            }
            else
            {
                Sprite sp = Resources.Load<Sprite>("border_");
                _selectedBorder = new GameObject("border_");
                _selectedBorder.AddComponent<Image>().sprite = sp;
                _selectedBorder.transform.SetParent(tool.transform);
                _selectedBorder.transform.localScale = new Vector3(1f, 1f, 1f);
                _selectedBorder.transform.localPosition = new Vector3(0f, 0f, 0f);
            }
            ToolsImageLoader _toolsImg = secondTools.GetComponentInChildren<ToolsImageLoader>();
            if (_toolsImg != null)
            {
                _toolsImg.showSelectBtn();
            }
            if(_hairIndexTemp!= tool.toolIndex)
            {
                _hairIndexTemp = tool.toolIndex;

                // For example, toolIndex 4 loads "L6MakeDress/DressRes/hair/4.png" into the
                // "dress/hair/0" slot.
                changeDressSlotTex("dress/hair/0", "L6MakeDress/DressRes/hair/" + tool.toolIndex + ".png");

                DressData.Instance.setData("hair",tool.toolIndex);
            }
            

            StartCoroutine(resetChanging());

            if (!_play2ndtoolvo)
            {
                _play2ndtoolvo = true;
                AudioManager.Instance.PlaySoundEffect("Level_5/Will he like my new hair style", 1, 0, true);
                StartCoroutine(reset2ndToolVo());
            }
        }
    }

    /// <summary>
    /// Confirms the hair choice and finishes dressTool1 after 1.1 s, with particles at the hair
    /// zone.
    /// </summary>
    void OnHairSelectPaster()
    {
        secondTools.hideTools(0);
        _dressToolPlate.popTools();

        Collider2D[] allCols = _hairZone.GetComponentsInChildren<Collider2D>();
        foreach (Collider2D col in allCols)
        {
            col.enabled = true;
        }

        StartCoroutine(delayFinishDress("dressTool1", 1.1f, _hairZone.position));
    }

    /// <summary>
    /// Sets the alpha of six top slots to 0. That includes 0_body6, which changeTopSlotTex does not
    /// retexture.
    /// </summary>
    void hideSleepCloth()
    {

         _dressModel.skeleton.FindSlot("dress/top/0_body4").a = 0;
        _dressModel.skeleton.FindSlot("dress/top/0_body13").a = 0;
        _dressModel.skeleton.FindSlot("dress/top/0_body5").a = 0;

        _dressModel.skeleton.FindSlot("dress/top/0_body3").a = 0;

        _dressModel.skeleton.FindSlot("dress/top/0_body2").a = 0;
        _dressModel.skeleton.FindSlot("dress/top/0_body6").a = 0;
    }

    /// <summary>
    /// Loads five top slots from one folder per item. For example, index 2 loads files such as
    /// "L6MakeDress/DressRes/tops/2/body3.png".
    /// </summary>
    void changeTopSlotTex(int index)
    {
        changeDressSlotTex("dress/top/0_body3", "L6MakeDress/DressRes/tops/" + index+"/body3.png");
        changeDressSlotTex("dress/top/0_body2", "L6MakeDress/DressRes/tops/" + index+"/body2.png");
        changeDressSlotTex("dress/top/0_body4", "L6MakeDress/DressRes/tops/" + index+"/body4.png");
        changeDressSlotTex("dress/top/0_body13", "L6MakeDress/DressRes/tops/" + index+"/body13.png");
        changeDressSlotTex("dress/top/0_body5", "L6MakeDress/DressRes/tops/" + index+"/body5.png");
    }
     /// <summary>
     /// Loads the five bottoms slots 6, 7, 8, 10 and 11 from
     /// "L6MakeDress/DressRes/bottoms/&lt;index&gt;/".
     /// </summary>
     void changeBottomSlotTex(int index)
    {
         changeDressSlotTex("dress/bottoms/0_body6", "L6MakeDress/DressRes/bottoms/" + index+"/body6.png");
         changeDressSlotTex("dress/bottoms/0_body7", "L6MakeDress/DressRes/bottoms/" + index+"/body7.png");
         changeDressSlotTex("dress/bottoms/0_body8", "L6MakeDress/DressRes/bottoms/" + index+"/body8.png");
         changeDressSlotTex("dress/bottoms/0_body10", "L6MakeDress/DressRes/bottoms/" + index+"/body10.png");
         changeDressSlotTex("dress/bottoms/0_body11", "L6MakeDress/DressRes/bottoms/" + index+"/body11.png");

    }
    /// <summary>
    /// Loads the tops panel, wiring each item to paste into _topZone and report to onTopsPastered.
    /// </summary>
    public void dressTool2ONHover()
    {
        _dressToolPlate.hideTools(0);
        Transform tranTool = secondTools.loadSecondTools("2ndTools/Tops");

        ToolsImageLoader imageLoader = tranTool.GetComponent<ToolsImageLoader>();
        imageLoader.OnSelectItem += OnTopsSelectPaster;

        CollisionClickTool[] items = tranTool.GetComponentsInChildren<CollisionClickTool>();
        int iLength = items.Length;
        for (int count = 0; count < iLength; count++)
        {
            CollisionClickTool _tool = items[count];
            _tool.collidersContainer = _topZone;
            _tool.updateContainer();
            _tool.toolIndex = count + 1;
            _tool.OnPastered += onTopsPastered;
            if (count % 2 == 1)
            {
                string lockId = _l6UI.getSecondToolLockId(_tool);
                _l6UI.lockTool(_tool, lockId, StoreManager.MiniStoreType.DECORATION);
            }
        }
        secondTools.popTools();
    }
    /// <summary>
    /// Applies the picked top when it is new. If no bottom has been chosen yet (still 255), bottom
    /// 1 is applied and recorded too, so the model never wears a top over the emptied bottoms
    /// slots.
    /// </summary>
    public void onTopsPastered(CollisionClickTool tool, Collider2D col)
    {
        if (!_ischanging)
        {
            _ischanging = true;
            if (_selectedBorder)
            {
                _selectedBorder.transform.SetParent(tool.transform);
                _selectedBorder.transform.localScale = new Vector3(1f, 1f, 1f);
                _selectedBorder.transform.localPosition = new Vector3(0f, 0f, 0f);
            }
            else
            {
                Sprite sp = Resources.Load<Sprite>("border_");
                _selectedBorder = new GameObject("border_");
                _selectedBorder.AddComponent<Image>().sprite = sp;
                _selectedBorder.transform.SetParent(tool.transform);
                _selectedBorder.transform.localScale = new Vector3(1f, 1f, 1f);
                _selectedBorder.transform.localPosition = new Vector3(0f, 0f, 0f);
            }
            ToolsImageLoader _toolsImg = secondTools.GetComponentInChildren<ToolsImageLoader>();
            if (_toolsImg != null)
            {
                _toolsImg.showSelectBtn();
            }

            if(_TopIndexTemp != tool.toolIndex)
            {
                _TopIndexTemp = tool.toolIndex;
                changeTopSlotTex(tool.toolIndex);

                DressData.Instance.setData("top",tool.toolIndex);
            }
            if(_BottomIndexTemp == 255)
            {
                _BottomIndexTemp = 1;
                changeBottomSlotTex(1);

                DressData.Instance.setData("bottom",1);
            }

            StartCoroutine(resetChanging());
            if (!_play2ndtoolvo)
            {
                _play2ndtoolvo = true;
                AudioManager.Instance.PlaySoundEffect("Level_5/Yes! That's what I want", 1, 0, true);
                StartCoroutine(reset2ndToolVo());
            }
        }
    }

    /// <summary>
    /// Confirms the top choice and finishes dressTool2 after 1.1 s.
    /// </summary>
    void OnTopsSelectPaster()
    {
        secondTools.hideTools(0);
        _dressToolPlate.popTools();

        Collider2D[] allCols = _topZone.GetComponentsInChildren<Collider2D>();
        foreach (Collider2D col in allCols)
        {
            col.enabled = true;
        }

        StartCoroutine(delayFinishDress("dressTool2", 1.1f, _topZone.position));
    }

    /// <summary>
    /// Loads the bottoms panel, wiring each item to paste into _bottomZone and report to
    /// onBottomPastered.
    /// </summary>
    public void dressTool3ONHover()
    {
        _dressToolPlate.hideTools(0);
        Transform tranTool = secondTools.loadSecondTools("2ndTools/Bottom");

        ToolsImageLoader imageLoader = tranTool.GetComponent<ToolsImageLoader>();
        imageLoader.OnSelectItem += OnBottomSelectPaster;

        CollisionClickTool[] items = tranTool.GetComponentsInChildren<CollisionClickTool>();
        int iLength = items.Length;
        for (int count = 0; count < iLength; count++)
        {
            CollisionClickTool _tool = items[count];
            _tool.collidersContainer = _bottomZone;
            _tool.updateContainer();
            _tool.toolIndex = count + 1;
            _tool.OnPastered += onBottomPastered;
            if (count % 2 == 1)
            {
                string lockId = _l6UI.getSecondToolLockId(_tool);
                _l6UI.lockTool(_tool, lockId, StoreManager.MiniStoreType.DECORATION);
              
            }
        }
        secondTools.popTools();
    }
    /// <summary>
    /// The mirror of onTopsPastered. A new bottom is applied, and if no top has been chosen yet,
    /// top 1 is filled in and recorded as "top".
    /// </summary>
    public void onBottomPastered(CollisionClickTool tool, Collider2D col)
    {
        if (!_ischanging)
        {
            _ischanging = true;
            if (_selectedBorder)
            {
                _selectedBorder.transform.SetParent(tool.transform);
                _selectedBorder.transform.localScale = new Vector3(1f, 1f, 1f);
                _selectedBorder.transform.localPosition = new Vector3(0f, 0f, 0f);
            }
            else
            {
                Sprite sp = Resources.Load<Sprite>("border_");
                _selectedBorder = new GameObject("border_");
                _selectedBorder.AddComponent<Image>().sprite = sp;
                _selectedBorder.transform.SetParent(tool.transform);
                _selectedBorder.transform.localScale = new Vector3(1f, 1f, 1f);
                _selectedBorder.transform.localPosition = new Vector3(0f, 0f, 0f);
            }
            ToolsImageLoader _toolsImg = secondTools.GetComponentInChildren<ToolsImageLoader>();
            if (_toolsImg != null)
            {
                _toolsImg.showSelectBtn();
            }


            if(_BottomIndexTemp!= tool.toolIndex)
            {
                _BottomIndexTemp = tool.toolIndex;
                changeBottomSlotTex(tool.toolIndex);

                DressData.Instance.setData("bottom",tool.toolIndex);
            }
            if(_TopIndexTemp == 255)
            {
                _TopIndexTemp = 1;
                changeTopSlotTex(1);

                DressData.Instance.setData("top",1);
            }
            

            StartCoroutine(resetChanging());

            if (!_play2ndtoolvo)
            {
                _play2ndtoolvo = true;
                AudioManager.Instance.PlaySoundEffect("CommonVo/nice", 1, 0, true);
                StartCoroutine(reset2ndToolVo());
            }
        }
    }

    /// <summary>
    /// Confirms the bottoms choice and finishes dressTool3 after 1.1 s.
    /// </summary>
    void OnBottomSelectPaster()
    {
        secondTools.hideTools(0);
        _dressToolPlate.popTools();

        Collider2D[] allCols = _bottomZone.GetComponentsInChildren<Collider2D>();
        foreach (Collider2D col in allCols)
        {
            col.enabled = true;
        }

        StartCoroutine(delayFinishDress("dressTool3", 1.1f, _bottomZone.position));
    }
    /// <summary>
    /// Loads the shoes panel, wiring each item to paste into _shoesZone and report to
    /// onShoesPastered.
    /// </summary>
    public void dressTool4ONHover()
    {
        _dressToolPlate.hideTools(0);
        Transform tranTool = secondTools.loadSecondTools("2ndTools/Shoes");

        ToolsImageLoader imageLoader = tranTool.GetComponent<ToolsImageLoader>();
        imageLoader.OnSelectItem += OnShoesSelectPaster;

        CollisionClickTool[] items = tranTool.GetComponentsInChildren<CollisionClickTool>();
        int iLength = items.Length;
        for (int count = 0; count < iLength; count++)
        {
            CollisionClickTool _tool = items[count];
            _tool.collidersContainer = _shoesZone;
            _tool.updateContainer();
            _tool.toolIndex = count + 1;
            _tool.OnPastered += onShoesPastered;
            if (count % 2 == 1)
            {
                string lockId = _l6UI.getSecondToolLockId(_tool);
                _l6UI.lockTool(_tool, lockId, StoreManager.MiniStoreType.DECORATION);
                 
            }
        }
        secondTools.popTools();
    }
    /// <summary>
    /// A new index loads separate right and left textures, for example index 2 loads
    /// "shoes/right/2.png" and "shoes/left/2.png", and records "shoes". It uses its own 2.6 s voice
    /// flag.
    /// </summary>
    public void onShoesPastered(CollisionClickTool tool, Collider2D col)
    {
        if (!_ischanging)
        {
            _ischanging = true;
            if (_selectedBorder)
            {
                _selectedBorder.transform.SetParent(tool.transform);
                _selectedBorder.transform.localScale = new Vector3(1f, 1f, 1f);
                _selectedBorder.transform.localPosition = new Vector3(0f, 0f, 0f);
            }
            else
            {
                Sprite sp = Resources.Load<Sprite>("border_");
                _selectedBorder = new GameObject("border_");
                _selectedBorder.AddComponent<Image>().sprite = sp;
                _selectedBorder.transform.SetParent(tool.transform);
                _selectedBorder.transform.localScale = new Vector3(1f, 1f, 1f);
                _selectedBorder.transform.localPosition = new Vector3(0f, 0f, 0f);
            }
            ToolsImageLoader _toolsImg = secondTools.GetComponentInChildren<ToolsImageLoader>();
            if (_toolsImg != null)
            {
                _toolsImg.showSelectBtn();
            }
            

            if (_ShoesIndexTemp != tool.toolIndex)
            {
                _ShoesIndexTemp = tool.toolIndex;
                changeDressSlotTex("dress/shoes/right/11", "L6MakeDress/DressRes/shoes/right/" + tool.toolIndex + ".png");
                changeDressSlotTex("dress/shoes/left/11", "L6MakeDress/DressRes/shoes/left/" + tool.toolIndex + ".png");

                DressData.Instance.setData("shoes",tool.toolIndex);
            }

            if (!isShoesVoplaying)
            {
                isShoesVoplaying = true;
                AudioManager.Instance.PlaySoundEffect("CommonVo/beautiful", 1, 0, true);
                StartCoroutine(resetShoesVo());
            }

            StartCoroutine(resetChanging());
        }
    }

    IEnumerator resetShoesVo()
    {
        yield return new WaitForSeconds(2.6f);
        isShoesVoplaying = false;
    }

    /// <summary>
    /// Confirms the shoes choice and finishes dressTool4 after 1.1 s.
    /// </summary>
    void OnShoesSelectPaster()
    {
        secondTools.hideTools(0);
        _dressToolPlate.popTools();

        Collider2D[] allCols = _shoesZone.GetComponentsInChildren<Collider2D>();
        foreach (Collider2D col in allCols)
        {
            col.enabled = true;
        }

        StartCoroutine(delayFinishDress("dressTool4", 1.1f, _shoesZone.position));
    }

    /// <summary>
    /// Loads the bags panel, wiring each item to paste into _bagsZone and report to onBagsPastered.
    /// </summary>
    public void dressTool5ONHover()
    {
        _dressToolPlate.hideTools(0);

        Transform tranTool = secondTools.loadSecondTools("2ndTools/Bags");

        ToolsImageLoader imageLoader = tranTool.GetComponent<ToolsImageLoader>();
        imageLoader.OnSelectItem += OnBagsSelectPaster;

        CollisionClickTool[] items = tranTool.GetComponentsInChildren<CollisionClickTool>();
        int iLength = items.Length;
        for (int count = 0; count < iLength; count++)
        {
            CollisionClickTool _tool = items[count];
            _tool.collidersContainer = _bagsZone;
            _tool.updateContainer();
            _tool.toolIndex = count + 1;
            _tool.OnPastered += onBagsPastered;
            if (count % 2 == 1)
            {
                string lockId = _l6UI.getSecondToolLockId(_tool);
                _l6UI.lockTool(_tool, lockId, StoreManager.MiniStoreType.DECORATION);
            }
        }
        secondTools.popTools();
    }

    /// <summary>
    /// A new index retextures the "bags" slot, which preHideDress emptied, and records "bags". It
    /// uses its own 2.6 s voice flag.
    /// </summary>
    public void onBagsPastered(CollisionClickTool tool, Collider2D col)
    {
        if (!_ischanging)
        {
            _ischanging = true;
            if (_selectedBorder)
            {
                _selectedBorder.transform.SetParent(tool.transform);
                _selectedBorder.transform.localScale = new Vector3(1f, 1f, 1f);
                _selectedBorder.transform.localPosition = new Vector3(0f, 0f, 0f);
            }
            else
            {
                Sprite sp = Resources.Load<Sprite>("border_");
                _selectedBorder = new GameObject("border_");
                _selectedBorder.AddComponent<Image>().sprite = sp;
                _selectedBorder.transform.SetParent(tool.transform);
                _selectedBorder.transform.localScale = new Vector3(1f, 1f, 1f);
                _selectedBorder.transform.localPosition = new Vector3(0f, 0f, 0f);
            }
            ToolsImageLoader _toolsImg = secondTools.GetComponentInChildren<ToolsImageLoader>();
            if (_toolsImg != null)
            {
                _toolsImg.showSelectBtn();
            }

            if (_BagIndexTemp != tool.toolIndex)
            {
                _BagIndexTemp = tool.toolIndex;
                changeDressSlotTex("bags", "L6MakeDress/DressRes/bags/" + tool.toolIndex + ".png");

                DressData.Instance.setData("bags",tool.toolIndex);
            }

            if (!isbagVoplaying)
            {
                isbagVoplaying = true;
                AudioManager.Instance.PlaySoundEffect("Level_5/wow, perfect", 1, 0, true);
                StartCoroutine(resetBagVo());
            }

            StartCoroutine(resetChanging());
        }
    }

    /// <summary>
    /// Swaps a sprite instead of a skeleton slot. The first call finds the Bag child of the bags
    /// zone and fades it to full alpha over 0.1 s, and later calls reuse it. A null load leaves the
    /// current sprite.
    /// </summary>
    void changeBagTex(string Path)
    {
        if (_handBagSpr == null)
        {
            _handBagSpr = _bagsZone.Find("Bag").GetComponent<SpriteRenderer>();
            _handBagSpr.DOFade(1, 0.1f);
        }

        ResourcesLoader.Instance.loadStreamingAssets<Sprite>(Path, obj =>
        {
            if (obj != null)
                _handBagSpr.sprite = obj as Sprite;
        });
    }

    IEnumerator resetBagVo()
    {
        yield return new WaitForSeconds(2.6f);
        isbagVoplaying = false;
    }

    /// <summary>
    /// Confirms the bag choice and finishes dressTool5 after 1.1 s.
    /// </summary>
    void OnBagsSelectPaster()
    {
        secondTools.hideTools(0);
        _dressToolPlate.popTools();

        Collider2D[] allCols = _bagsZone.GetComponentsInChildren<Collider2D>();
        foreach (Collider2D col in allCols)
        {
            col.enabled = true;
        }

        StartCoroutine(delayFinishDress("dressTool5", 1.1f, _bagsZone.position));
    }


    /// <summary>
    /// Requires dressTool1 to dressTool5 all finished, and getTool must return each of them. When
    /// they are, the plate hides and the dress model leaves to x = 10 over 0.9 s before the story
    /// note plays.
    /// </summary>
    void checkDressFinish()
    {
        bool finish = true;
        for (int i = 1;i<6;i++)
        {
            BaseTool tool = _l6UI.getTool("dressTool" +i);
            if (!tool.toolFinished)
            {
                finish = false;
            }
        }
        if(finish)
        {
            _dressToolPlate.hideTools(0.1f);
            _dressModel.transform.parent.DOLocalMove(new Vector3(10,0,0), 0.9f).OnComplete(()=> 
            {
                playNOte();
            });
        }
    }

    /// <summary>
    /// LevelAllFinish runs when the note raises OnPlayEnd. Each call to this method adds one more
    /// subscription.
    /// </summary>
    void playNOte()
    {
        _storyNote.ShowNote();
        _storyNote.OnPlayEnd += LevelAllFinish;
    }

    void LevelAllFinish()
    {
        StartCoroutine(levelFinish());
    }
    /// <summary>
    /// After 1.6 s this shows particles at this object's position, records the character position
    /// for the current level, and starts the scene change to Map with a 1.9 s argument, together
    /// with the finish sound.
    /// </summary>
    IEnumerator levelFinish()
    {
        yield return new WaitForSeconds(1.6f);
        showParticlesLevel(this.transform.position);
        GameData.Instance.setCharacterPosition(GameData.Instance.CurrentLevelId);
        
        MySceneManager.Instance.replaceSceneNoAds("Map", true, 1.9f);

        AudioManager.Instance.PlaySoundEffect("UI/levelFinish", 1, 0, true);
    }
    /// <summary>
    /// Like showToolParticles, the prefab is parented to /Canvas without keeping its world position
    /// and then placed at pos, but no sound is played here.
    /// </summary>
    protected void showParticlesLevel(Vector3 pos)
    {
        GameObject showParticle = GameObject.Instantiate(Resources.Load<GameObject>("particles_finishlevel"));
        showParticle.transform.SetParent(GameObject.Find("/Canvas").transform, false);
        showParticle.transform.position = pos;
    }
}
