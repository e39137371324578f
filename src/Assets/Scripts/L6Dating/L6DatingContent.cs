/*
 * Runs one dating level as a Unity MonoBehaviour: it dresses one character from saved choices,
 * plays an intro dialog, swaps the scene to a park with a table, and then runs a five-step
 * ice-cream decorating game. Start hides the characters off-screen, and beganGame starts the
 * chain. The chain runs from tween callbacks and coroutines: slide in, dialog, mask fade,
 * background swap, then the tool plate. Tool 1 fills the roll slots, and when every slot is
 * active, tools 2 to 5 unlock. Those tools share hover indices, a selection border, a debounce
 * flag and a voice throttle. Once tools 2 to 5 report finished, a story note plays and the scene
 * returns to the map.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
/// <summary>
/// Holds all level state in one component; the scene objects are assigned in the Inspector, and the
/// rest is filled in by the hover and select callbacks.
/// </summary>
public class L6DatingContent : MonoBehaviour
{
    /// <summary>
    /// Level UI that looks up tools by name ("tool1".."tool5"), locks second-level items and
    /// finishes tools.
    /// </summary>
    public L6DatingUI _l6UI;
    public Spine.Unity.SkeletonAnimation _modelEm;
    /// <summary>
    /// Swaps slot textures on the dressed character's skeleton; changeDressSlotTex routes every
    /// clothing load through it.
    /// </summary>
    public DressChangeSlotTexContral _emSkeChange;
    /// <summary>
    /// On-screen local position saved in preHide so the model can be tweened back to it after the
    /// off-screen offset.
    /// </summary>
    private Vector3 _modelEmPos;
    public Spine.Unity.SkeletonAnimation _modelBr;
    private Vector3 _modelBrPos;
    /// <summary>
    /// Full-screen Image faded to opaque to hide the background swap, then faded out by
    /// removeChangeMask.
    /// </summary>
    public Image _ChangeMask;
    public ToolsPlate _toolsPlate;
    public Transform _table;
    public Spine.Unity.SkeletonAnimation _modelBrStand;
    private Vector3 _modelBrStandPos;
    public SecondTools secondTools;
    /// <summary>
    /// A single highlight border shared by all second-level pickers; it is created on first use and
    /// then only reparented to the chosen item.
    /// </summary>
    GameObject _selectedBorder;
    /// <summary>
    /// Counts arrivals for removeChangeMask: false until the first of its two callers has run.
    /// </summary>
    bool _isplaChangeMask = false;

    #region 第一个工具roll
    public Transform _tabhoverBox;
    /// <summary>
    /// 1-based slot chosen when tool 1 is dropped; changeRollSprite reads _rolls[_tool1HoverIndex -
    /// 1], so index 1 addresses _rolls[0].
    /// </summary>
    int _tool1HoverIndex;
    /// <summary>
    /// Roll slots on the table, each shown only after a roll sprite is picked; checkRollFinish
    /// treats every active slot as done.
    /// </summary>
    public SpriteRenderer[] _rolls;
    #endregion
    #region 第二个工具ice
    int _tool2HoverIndex;
    /// <summary>
    /// One flag per slot (two slots), set at the 1-based hover index minus one; the tool finishes
    /// when both are true.
    /// </summary>
    bool[] _tool2finishMark = new bool[2];
    /// <summary>
    /// Animator of the juice bottle, which is also tweened along X to the chosen slot and back
    /// off-screen.
    /// </summary>
    public Animator _aJuiceToIce;
    #endregion
    #region 第三个工具candy
    int _tool3HoverIndex;
    bool[] _tool3finishMark = new bool[2];
    /// <summary>
    /// Collider container given to both the candy and the spoon pickers, so both re-enable its
    /// colliders on select.
    /// </summary>
    public Transform _candyHoverBox;
    #endregion
    #region 第四个工具spoon
    int _tool4HoverIndex;
    bool[] _tool4finishMark = new bool[2];
    #endregion
    #region 第五个工具wrapper
    int _tool5HoverIndex;
    bool[] _tool5finishMark = new bool[2];
    public Transform _wrapperHoverBox;
    #endregion

    /// <summary>
    /// Debounce flag shared by all four paste handlers; while true, further paste events are
    /// ignored until resetChanging clears it 0.3 s later.
    /// </summary>
    bool _ischanging = false;
    /// <summary>
    /// Shared voice throttle: the first paste plays a voice line, and later pastes stay silent
    /// until reset2ndToolVo clears it 3.6 s later.
    /// </summary>
    bool _play2ndtoolvo = false;
    public StoryNoteContral _storyNote;
    void Start()
    {
        // preHide must run before any tween, because it records the on-screen positions that the
        // slide-in tweens later return to.
        preHide();
        // Clothing loads start at once on Start, independent of beganGame.
        StartCoroutine(initModelCloth());
    }
    #region prehide
    /// <summary>
    /// Saves each character's on-screen local position and then pushes it sideways (+5, -10 and -6
    /// on X) so it can slide in later; it also masks tools 2 to 5 until tool 1 is done.
    /// </summary>
    void preHide()
    {
        _modelEmPos = _modelEm.transform.localPosition;
        _modelEm.transform.localPosition += new Vector3(5f, 0, 0f);
        _modelBrPos = _modelBr.transform.localPosition;
        _modelBr.transform.localPosition += new Vector3(-10f, 0, 0f);
        _modelBrStandPos = _modelBrStand.transform.localPosition;
        _modelBrStand.transform.localPosition += new Vector3(-6f, 0, 0f);
        settool2Enable(false);
        settool3Enable(false);
        settool4Enable(false);
        settool5Enable(false);
    }
    #endregion

    #region model cloth
    /// <summary>
    /// After a 0.2 s wait, requests every clothing texture from saved dress data. For example, a
    /// hair value of 3 loads "L6MakeDress/DressRes/hair/3.png" into slot "dress/hair/0". Tops and
    /// bottoms each map one index to five slot textures, and shoes load a right and a left texture
    /// from the same value.
    /// </summary>
    IEnumerator initModelCloth()
    {
        yield return new WaitForSeconds(0.2f);
        changeDressSlotTex("dress/hair/0", "L6MakeDress/DressRes/hair/" + DressData.Instance.getdata("hair") + ".png");
        changeTopSlotTex(DressData.Instance.getdata("top"));
        changeBottomSlotTex(DressData.Instance.getdata("bottom"));
        changeDressSlotTex("dress/shoes/right/11", "L6MakeDress/DressRes/shoes/right/" + DressData.Instance.getdata("shoes") + ".png");
        changeDressSlotTex("dress/shoes/left/11", "L6MakeDress/DressRes/shoes/left/" + DressData.Instance.getdata("shoes") + ".png");
        changeDressSlotTex("bags", "L6MakeDress/DressRes/bags/" + DressData.Instance.getdata("bags") + ".png");
    }
    /// <summary>
    /// Loads asynchronously; the slot skin changes only inside the callback, and only when the load
    /// returned an object, so a missing file leaves the slot as it was.
    /// </summary>
    void changeDressSlotTex(string slotName, string texPath)
    {
        ResourcesLoader.Instance.loadStreamingAssets<Texture2D>(texPath, (obj) =>
         {
             if (obj != null)
             {
                 _emSkeChange.changeSlotSkin(slotName, obj as Texture2D);
             }
         });
    }
    /// <summary>
    /// Builds five paths from one top index, each sharing the folder "tops/&lt;index&gt;/" and
    /// using a body part file name matched to its slot.
    /// </summary>
    void changeTopSlotTex(int index)
    {
        changeDressSlotTex("dress/top/0_body3", "L6MakeDress/DressRes/tops/" + index + "/body3.png");
        changeDressSlotTex("dress/top/0_body2", "L6MakeDress/DressRes/tops/" + index + "/body2.png");
        changeDressSlotTex("dress/top/0_body4", "L6MakeDress/DressRes/tops/" + index + "/body4.png");
        changeDressSlotTex("dress/top/0_body13", "L6MakeDress/DressRes/tops/" + index + "/body13.png");
        changeDressSlotTex("dress/top/0_body5", "L6MakeDress/DressRes/tops/" + index + "/body5.png");
    }
    void changeBottomSlotTex(int index)
    {
        changeDressSlotTex("dress/bottoms/0_body6", "L6MakeDress/DressRes/bottoms/" + index + "/body6.png");
        changeDressSlotTex("dress/bottoms/0_body7", "L6MakeDress/DressRes/bottoms/" + index + "/body7.png");
        changeDressSlotTex("dress/bottoms/0_body8", "L6MakeDress/DressRes/bottoms/" + index + "/body8.png");
        changeDressSlotTex("dress/bottoms/0_body10", "L6MakeDress/DressRes/bottoms/" + index + "/body10.png");
        changeDressSlotTex("dress/bottoms/0_body11", "L6MakeDress/DressRes/bottoms/" + index + "/body11.png");
    }
    #endregion



    /// <summary>
    /// Public entry point for the level sequence; nothing here calls it, so it has to be invoked
    /// from outside once the level should begin.
    /// </summary>
    public void beganGame()
    {
        StartCoroutine(beganShow());
    }
    /// <summary>
    /// Waits 0.5 s, then slides the first character back to its saved position over 0.8 s, and only
    /// when that tween completes does the dialog open.
    /// </summary>
    IEnumerator beganShow()
    {
        yield return new WaitForSeconds(0.5f);
        _modelBr.transform.DOLocalMove(_modelBrPos, 0.8f).OnComplete(startDialog);
    }
    void startDialog()
    {
        // Registers three callbacks: dialogFinish when the dialog ends, and per-step play and stop
        // callbacks that drive the character animations.
        DialogPopManager.Show("DialogConfigLevel_6", dialogFinish, dialogPlayCallB, dialogStopCallB);
    }
    /// <summary>
    /// Clears both characters' tracks on every step, then starts one non-looping clip per step.
    /// Step 5 animates both characters at once, and steps outside 1 to 7 leave both idle with
    /// cleared tracks. _modelBr must still exist here, since showIceModel destroys it only after
    /// the dialog finishes.
    /// </summary>
    void dialogPlayCallB(int step)
    {
        _modelEm.state.ClearTracks();
        _modelBr.state.ClearTracks();
        switch (step)
        {
            case 1:
                _modelBr.state.SetAnimation(0, "2", false);
                break;
            case 2:
                _modelEm.state.SetAnimation(0, "1", false);
                break;
            case 3:
                _modelBr.state.SetAnimation(0, "3", false);
                break;
            case 4:
                _modelEm.state.SetAnimation(0, "2", false);
                break;
            case 5:
                _modelBr.state.SetAnimation(0, "4", false);
                _modelEm.state.SetAnimation(0, "2/3standby", false);
                break;
            case 6:
                _modelEm.state.SetAnimation(0, "3", false);
                break;
            case 7:
                _modelEm.state.SetAnimation(0, "2/3standby", false);
                break;
        }
    }
    /// <summary>
    /// When step 1 stops, the second character begins sliding in; step 6 is matched but does
    /// nothing.
    /// </summary>
    void dialogStopCallB(int step)
    {
        switch (step)
        {
            case 1:
                modelEmIn();
                break;
            case 6:
                break;
        }
    }
    void dialogFinish()
    {
        StartCoroutine(maskChangeBg());
    }
    void modelEmIn()
    {
        _modelEm.transform.DOLocalMove(_modelEmPos, 1.8f);
    }
    /// <summary>
    /// After 0.4 s, activates the mask and fades it to opaque over 0.6 s; the scene swap in
    /// changeBgEtc runs only once the mask fully covers the screen.
    /// </summary>
    IEnumerator maskChangeBg()
    {
        yield return new WaitForSeconds(0.4f);
        _ChangeMask.gameObject.SetActive(true);
        _ChangeMask.DOFade(1, 0.6f).OnComplete(changeBgEtc);
    }
    /// <summary>
    /// Starts the background load, then swaps the models right away without waiting for it. Both
    /// the load callback and the stand-model tween call removeChangeMask, so the mask clears only
    /// after both have happened. If the sprite load returns null, the loader callback never calls
    /// it, and the mask stays up.
    /// </summary>
    void changeBgEtc()
    {
        ResourcesLoader.Instance.loadStreamingAssets<Sprite>("L6Dating/park_bg.png", (obj) =>
        {
            if (obj != null)
            {
                GameObject.Find("/background").GetComponent<SpriteRenderer>().sprite = obj as Sprite;
                removeChangeMask();
            }
        });
        showIceModel();
    }
    /// <summary>
    /// Destroys the seated first model and clears the reference, then moves the dressed character
    /// under the standing model's parent. Its local position is lowered by 0.6 after the reparent,
    /// and it starts a looping standby.
    /// </summary>
    void showIceModel()
    {
        GameObject.Destroy(_modelBr.gameObject);
        _modelBr = null;
        _modelEm.transform.parent = _modelBrStand.transform.parent;
        _modelEm.transform.localPosition -= new Vector3(0, 0.6f, 0);
        _modelEm.state.SetAnimation(0, "2/3standby", true);
        // Second caller of removeChangeMask; this 0.3 s slide usually finishes before the
        // asynchronous background load, but either order works.
        _modelBrStand.transform.DOLocalMove(_modelBrStandPos, 0.3f).OnComplete(removeChangeMask);
        _modelBrStand.state.SetAnimation(0, "3_standby", true);
        showTable();
    }
    void showTable()
    {
        // Raises the table 5 units over 0.2 s, measured from its current Y, so calling this twice
        // would raise it twice.
        _table.DOLocalMoveY(_table.localPosition.y + 5f, 0.2f);
    }
    /// <summary>
    /// Two-arrival gate: the first call only sets the flag, and the second fades the mask out over
    /// 0.4 s, then shows the tools. Any third call would start another fade.
    /// </summary>
    void removeChangeMask()
    {
        if (_isplaChangeMask)
        {
            _ChangeMask.DOFade(0, 0.4f).OnComplete(showToolUI);
        }
        else
        {
            _isplaChangeMask = true;
        }
    }
    /// <summary>
    /// Deactivates the mask only after its fade-out completes, so it no longer blocks input, then
    /// shows the tool plate and the shared UI buttons.
    /// </summary>
    void showToolUI()
    {
        _ChangeMask.gameObject.SetActive(false);
        _toolsPlate.popTools();
        UIButtonShow.ShowUIButton();
    }
    /// <summary>
    /// Waits the given delay, then marks the named tool finished and spawns a star effect 3 units
    /// above the table. checkAllFinish runs even when the tool lookup returns null.
    /// </summary>
    IEnumerator delayFinish(string toolName, float delay)
    {
        yield return new WaitForSeconds(delay);
        BaseTool tool = _l6UI.getTool(toolName);
        if (tool != null)
        {
            tool.finishTool();
            showToolParticles(_table.transform.position + new Vector3(0, 3f, 0));
        }
        checkAllFinish();
    }
    protected void showToolParticles(Vector3 pos)
    {
        // Loads the star prefab by name and instantiates it. It is parented under "/Canvas"
        // without keeping world position, then placed at the given world point.
        GameObject parTool = GameObject.Instantiate(Resources.Load<GameObject>("1toolstar"));
        parTool.transform.SetParent(GameObject.Find("/Canvas").transform, false);
        parTool.transform.position = pos;
        AudioManager.Instance.PlaySoundEffect("UI/shiny", 1f, 0, true);
    }
    #region 工具相关
    /// <summary>
    /// Routes a drop on the table to the matching tool handler by name; unknown names are ignored.
    /// The index is the 1-based slot the tool was dropped on.
    /// </summary>
    public void onToolHover(string toolName, int index)
    {
        switch (toolName)
        {
            case "tool1":
                onTool1Hover(index);
                break;
            case "tool2":
                onTool2Hover(index);
                break;
            case "tool3":
                onTool3Hover(index);
                break;
            case "tool4":
                onTool4Hover(index);
                break;
            case "tool5":
                onTool5Hover(index);
                break;
        }
    }
    #region 工具1roll
    /// <summary>
    /// Opens the roll picker for the chosen slot. It hides the main plate, loads the picker under
    /// secondTools, and attaches the handlers for paste and final select. Each item is numbered
    /// 1..n in child order, and that number picks the sprite file. Items at odd array positions
    /// (toolIndex 2, 4, 6...) are locked as decoration store items.
    /// </summary>
    public void onTool1Hover(int index)
    {
        _tool1HoverIndex = index;
        _toolsPlate.hideTools();
        Transform second1ShadowContainer = secondTools.loadSecondTools("Ice2ndTools/Rolls");
        ToolsImageLoader toolsImage = second1ShadowContainer.GetComponent<ToolsImageLoader>();
        // Subscribes on every open; only the container returned by this load is wired here.
        toolsImage.OnSelectItem += OnShadowSelectPaster;
        CollisionClickTool[] pasters = second1ShadowContainer.GetComponentsInChildren<CollisionClickTool>();
        for (int i = 0; i < pasters.Length; i++)
        {
            CollisionClickTool paster = pasters[i];
            paster.collidersContainer = _tabhoverBox;
            paster.updateContainer();
            paster.toolIndex = i + 1;
            paster.OnPastered += onShadowPastered;
            if (i % 2 == 1)
            {
                string id = _l6UI.getSecondToolLockId(paster);
                _l6UI.lockTool(paster, id, StoreManager.MiniStoreType.DECORATION);
            }
        }
        secondTools.popTools();
    }
    /// <summary>
    /// Runs when a roll item is pasted onto the hover box. The shared border moves onto the item,
    /// the select button is shown, and the slot sprite is loaded from the item number. For example,
    /// toolIndex 4 loads "L6Dating/rollls/4.png" into _rolls[_tool1HoverIndex - 1].
    /// </summary>
    public void onShadowPastered(CollisionClickTool tool, Collider2D col)
    {
        if (!_ischanging)
        {
            _ischanging = true;
            if (_selectedBorder)
            {
                _selectedBorder.transform.SetParent(tool.transform);
                _selectedBorder.transform.localScale = new Vector3(1f, 1f, 1f);
                _selectedBorder.transform.localPosition = new Vector3(0, 0, 0);
            }
            else
            {
                // First use only: builds the border as a new GameObject with a UI Image. Later
                // calls reparent this same object, so only one item shows the highlight at a time.
                Sprite borderSprite = Resources.Load<Sprite>("border_");
                _selectedBorder = new GameObject("border_");
                _selectedBorder.AddComponent<Image>().sprite = borderSprite;
                _selectedBorder.transform.SetParent(tool.transform);
                _selectedBorder.transform.localScale = new Vector3(1f, 1f, 1f);
                _selectedBorder.transform.localPosition = new Vector3(0, 0, 0);
            }
            ToolsImageLoader toolsImage = secondTools.GetComponentInChildren<ToolsImageLoader>();
            if (toolsImage != null)
            {
                toolsImage.showSelectBtn();
            }
            changeRollSprite("L6Dating/rollls/" + tool.toolIndex + ".png");
            StartCoroutine(resetChanging());
            if (!_play2ndtoolvo)
            {
                _play2ndtoolvo = true;
                AudioManager.Instance.PlaySoundEffect("CommonVo/nice", 1f, 0, true);
                StartCoroutine(reset2ndToolVo());
            }

        }
    }
    IEnumerator resetChanging()
    {
        yield return new WaitForSeconds(0.3f);
        _ischanging = false;
    }

    /// <summary>
    /// Confirms the roll choice: closes the picker, reopens the main plate, re-enables every
    /// collider under the roll hover box so the next drop can land, and then tests whether all
    /// slots are filled.
    /// </summary>
    void OnShadowSelectPaster()
    {
        secondTools.hideTools();
        _toolsPlate.popTools();
        Collider2D[] cols = _tabhoverBox.GetComponentsInChildren<Collider2D>();
        foreach (Collider2D col in cols)
        {
            col.enabled = true;
        }
        checkRollFinish();
    }
    /// <summary>
    /// Counts a slot as done when its GameObject is active, and changeRollSprite activates it. When
    /// all slots are active, tool 1 finishes after 1.1 s, and tools 2 to 5 unlock immediately. With
    /// an empty _rolls array, the test passes at once.
    /// </summary>
    void checkRollFinish()
    {
        bool allFinish = true;
        for (int i = 0; i < _rolls.Length; i++)
        {
            if (!_rolls[i].gameObject.active)
            {
                allFinish = false;
                break;
            }
        }
        if (allFinish)
        {
            StartCoroutine(delayFinish("tool1", 1.1f));
            settool2Enable(true);
            settool3Enable(true);
            settool4Enable(true);
            settool5Enable(true);
        }
    }
    /// <summary>
    /// The slot index is read when the load callback runs, not when the load was requested, so a
    /// hover on another slot in between would redirect the sprite.
    /// </summary>
    void changeRollSprite(string rollpath)
    {
        ResourcesLoader.Instance.loadStreamingAssets<Sprite>(rollpath, (obj) =>
        {
            _rolls[_tool1HoverIndex - 1].sprite = obj as Sprite;
            _rolls[_tool1HoverIndex - 1].gameObject.SetActive(true);
        });
    }

    #endregion

    #region 工具2冰过程
    /// <summary>
    /// Locks or unlocks tool 2 by showing its "Mask" child, disabling its drag and clearing its
    /// click sound; unlocking reverses all three. A null tool lookup is ignored.
    /// </summary>
    void settool2Enable(bool tActive = true)
    {
        BaseTool tool = _l6UI.getTool("tool2");
        if (tool != null)
        {
            if (tActive)
            {
                tool.transform.Find("Mask").gameObject.SetActive(false);
                tool.GetComponent<UGUIDrag>().enabled = true;
                tool.clickToolSoundPath = "Tools/button36";
            }
            else
            {
                tool.transform.Find("Mask").gameObject.SetActive(true);
                tool.GetComponent<UGUIDrag>().enabled = false;
                tool.clickToolSoundPath = string.Empty;
            }
        }
    }
    /// <summary>
    /// Opens the bottle-mixing popup for the chosen slot and fades that slot's juice layer to
    /// invisible over 0.2 s after a 0.7 s delay, so the new colour can later fade in.
    /// </summary>
    public void onTool2Hover(int index)
    {
        _tool2HoverIndex = index;
        BottleMixPopUp.Show(tool2FinishOnce);
        AudioManager.Instance.PlaySoundEffect("Level_6/choose your favourite", 1f, 0.4f, true);
        _rolls[_tool2HoverIndex - 1].transform.Find("ice_cream/iceWithJuice").GetComponent<SpriteRenderer>().DOFade(0, 0.2f).SetDelay(0.7f);
    }
    /// <summary>
    /// Popup callback. It moves the bottle over the chosen slot's parent X over 0.6 s after 0.7 s,
    /// then pours. The juice tint is set at once, while still invisible, and the slot is marked
    /// done immediately, before the pour animation ends.
    /// </summary>
    public void tool2FinishOnce(bool finish, int hsvIndex)
    {
        print("finish");
        AudioManager.Instance.PlaySoundEffect("CommonVo/wow", 1f, 1.7f, true);

        _aJuiceToIce.Play("juiceToIceFlowStand");
        _aJuiceToIce.transform.DOLocalMoveX(_rolls[_tool2HoverIndex - 1].transform.parent.localPosition.x, 0.6f).SetDelay(0.7f).OnComplete(playJuiceToIceAnim);
        changeIceCreamHsv(hsvIndex);
        _tool2finishMark[_tool2HoverIndex - 1] = true;
        tool2finishCheck();
    }
    /// <summary>
    /// hsvIndex is 1-based into the shared colour tables: hsvIndex 1 reads element 0 of each of the
    /// hue, saturation and value arrays and writes them to the juice sprite's material.
    /// </summary>
    void changeIceCreamHsv(int hsvIndex)
    {
        SpriteRenderer iceJuice = _rolls[_tool2HoverIndex - 1].transform.Find("ice_cream/iceWithJuice").GetComponent<SpriteRenderer>();
        iceJuice.material.SetInt("_Hue", L2MixContral.BotHsv_H[hsvIndex - 1]);
        iceJuice.material.SetFloat("_Saturation", L2MixContral.BotHsv_S[hsvIndex - 1]);
        iceJuice.material.SetFloat("_Value", L2MixContral.BotHsv_V[hsvIndex - 1]);
    }
    /// <summary>
    /// Plays the pour, fades the tinted juice back in over 0.5 s after 0.7 s, and schedules the
    /// bottle to leave.
    /// </summary>
    void playJuiceToIceAnim()
    {
        _aJuiceToIce.Play("juiceToIceFlow");
        _rolls[_tool2HoverIndex - 1].transform.Find("ice_cream/iceWithJuice").GetComponent<SpriteRenderer>().DOFade(1f, 0.5f).SetDelay(0.7f);
        StartCoroutine(JuiceBotOut());
    }
    IEnumerator JuiceBotOut()
    {
        yield return new WaitForSeconds(2f);
        // Sends the bottle to local X 10 over 0.6 s, two seconds after the pour starts.
        _aJuiceToIce.transform.DOLocalMoveX(10f, 0.6f);
    }

    /// <summary>
    /// Finishes tool 2 after 1.1 s once every slot flag is true; with two flags, both slots must
    /// have been poured.
    /// </summary>
    void tool2finishCheck()
    {
        bool allFinish = true;
        for (int i = 0; i < _tool2finishMark.Length; i++)
        {
            if (!_tool2finishMark[i])
            {
                allFinish = false;
                break;
            }
        }
        if (allFinish)
        {
            StartCoroutine(delayFinish("tool2", 1.1f));
        }
    }

    #endregion

    #region 工具3 candy
    /// <summary>
    /// Same lock toggle as the other tools, except that unlocking leaves drag and click sound off
    /// while the tool reports itself locked; only the mask is removed in that case.
    /// </summary>
    void settool3Enable(bool tActive = true)
    {
        BaseTool tool = _l6UI.getTool("tool3");
        if (tool != null)
        {
            if (tActive)
            {
                tool.transform.Find("Mask").gameObject.SetActive(false);
                if (!tool.isToolLocked)
                {
                    tool.GetComponent<UGUIDrag>().enabled = true;
                    tool.clickToolSoundPath = "Tools/button36";
                }
            }
            else
            {
                tool.transform.Find("Mask").gameObject.SetActive(true);
                tool.GetComponent<UGUIDrag>().enabled = false;
                tool.clickToolSoundPath = string.Empty;
            }
        }
    }
    /// <summary>
    /// index= [1,2]
    /// </summary>
    /// <param name="index"></param>
    public void onTool3Hover(int index)
    {
        // Opens the candy picker for the chosen slot. The setup matches the roll picker, but it
        // uses the candy hover box and plays a voice line when the picker opens.
        _tool3HoverIndex = index;
        _toolsPlate.hideTools();
        Transform second1ShadowContainer = secondTools.loadSecondTools("Ice2ndTools/Candy");
        ToolsImageLoader toolsImage = second1ShadowContainer.GetComponent<ToolsImageLoader>();
        toolsImage.OnSelectItem += OnCandySelectPaster;
        CollisionClickTool[] pasters = second1ShadowContainer.GetComponentsInChildren<CollisionClickTool>();
        for (int i = 0; i < pasters.Length; i++)
        {
            CollisionClickTool paster = pasters[i];
            paster.collidersContainer = _candyHoverBox;
            paster.updateContainer();
            paster.toolIndex = i + 1;
            paster.OnPastered += onCandyPastered;
            if (i % 2 == 1)
            {
                string id = _l6UI.getSecondToolLockId(paster);
                _l6UI.lockTool(paster, id, StoreManager.MiniStoreType.DECORATION);
            }
        }
        secondTools.popTools();
        AudioManager.Instance.PlaySoundEffect("Level_6/wow", 1f, 0, true);
    }

    /// <summary>
    /// Same paste flow as the roll picker, but it sets the "candy" child sprite of the chosen slot
    /// from "L6Dating/candy/&lt;toolIndex&gt;.png" and does not activate anything.
    /// </summary>
    public void onCandyPastered(CollisionClickTool tool, Collider2D col)
    {
        if (!_ischanging)
        {
            _ischanging = true;
            if (_selectedBorder)
            {
                _selectedBorder.transform.SetParent(tool.transform);
                _selectedBorder.transform.localScale = new Vector3(1f, 1f, 1f);
                _selectedBorder.transform.localPosition = new Vector3(0, 0, 0);
            }
            else
            {
                Sprite borderSprite = Resources.Load<Sprite>("border_");
                _selectedBorder = new GameObject("border_");
                _selectedBorder.AddComponent<Image>().sprite = borderSprite;
                _selectedBorder.transform.SetParent(tool.transform);
                _selectedBorder.transform.localScale = new Vector3(1f, 1f, 1f);
                _selectedBorder.transform.localPosition = new Vector3(0, 0, 0);
            }
            ToolsImageLoader toolsImage = secondTools.GetComponentInChildren<ToolsImageLoader>();
            if (toolsImage != null)
            {
                toolsImage.showSelectBtn();
            }
            changeCandySprite("L6Dating/candy/" + tool.toolIndex + ".png");

            if (!_play2ndtoolvo)
            {
                _play2ndtoolvo = true;
                AudioManager.Instance.PlaySoundEffect("CommonVo/nice", 1f, 0, true);
                StartCoroutine(reset2ndToolVo());
            }

            StartCoroutine(resetChanging());
        }
    }
    /// <summary>
    /// Unlike the roll tool, the slot counts as done on confirm, not on paste, so a slot is marked
    /// even if nothing was pasted before the select button was used.
    /// </summary>
    void OnCandySelectPaster()
    {
        secondTools.hideTools();
        _toolsPlate.popTools();
        Collider2D[] cols = _candyHoverBox.GetComponentsInChildren<Collider2D>();
        foreach (Collider2D col in cols)
        {
            col.enabled = true;
        }
        _tool3finishMark[_tool3HoverIndex - 1] = true;
        checkCandyFinish();
    }
    /// <summary>
    /// Finishes tool 3 after 1.1 s once both candy slot flags are set.
    /// </summary>
    void checkCandyFinish()
    {
        bool allFinish = true;
        for (int i = 0; i < _tool3finishMark.Length; i++)
        {
            if (!_tool3finishMark[i])
            {
                allFinish = false;
                break;
            }
        }
        if (allFinish)
        {
            StartCoroutine(delayFinish("tool3", 1.1f));
        }
    }
    /// <summary>
    /// Finds the child named "candy" under the roll slot addressed by the candy hover index.
    /// </summary>
    void changeCandySprite(string path)
    {
        ResourcesLoader.Instance.loadStreamingAssets<Sprite>(path, (obj) =>
        {
            _rolls[_tool3HoverIndex - 1].transform.Find("candy").GetComponent<SpriteRenderer>().sprite = obj as Sprite;
        });
    }

    #endregion

    #region 工具4 spoon
    /// <summary>
    /// Same lock toggle as tool 2: the mask shows while locked, and drag and click sound are on
    /// only while unlocked.
    /// </summary>
    void settool4Enable(bool tActive = true)
    {
        BaseTool tool = _l6UI.getTool("tool4");
        if (tool != null)
        {
            if (tActive)
            {
                tool.transform.Find("Mask").gameObject.SetActive(false);
                tool.GetComponent<UGUIDrag>().enabled = true;
                tool.clickToolSoundPath = "Tools/button36";
            }
            else
            {
                tool.transform.Find("Mask").gameObject.SetActive(true);
                tool.GetComponent<UGUIDrag>().enabled = false;
                tool.clickToolSoundPath = string.Empty;
            }
        }
    }

    /// <summary>
    /// 鼠标悬浮在第四个工具
    /// </summary>
    public void onTool4Hover(int index)
    {
        // Opens the spoon picker for the chosen slot. Its items use the candy hover box as their
        // collider container, so the spoon and candy pickers both target that box.
        _tool4HoverIndex = index;
        _toolsPlate.hideTools();
        Transform second1ShadowContainer = secondTools.loadSecondTools("Ice2ndTools/Spoon");
        ToolsImageLoader toolsImage = second1ShadowContainer.GetComponent<ToolsImageLoader>();
        toolsImage.OnSelectItem += OnSpoonSelectPaster;
        CollisionClickTool[] pasters = second1ShadowContainer.GetComponentsInChildren<CollisionClickTool>();
        for (int i = 0; i < pasters.Length; i++)
        {
            CollisionClickTool paster = pasters[i];
            paster.collidersContainer = _candyHoverBox;
            paster.updateContainer();
            paster.toolIndex = i + 1;
            paster.OnPastered += onSpoonPastered;
            if (i % 2 == 1)
            {
                string id = _l6UI.getSecondToolLockId(paster);
                _l6UI.lockTool(paster, id, StoreManager.MiniStoreType.DECORATION);
            }
        }
        secondTools.popTools();
    }

    /// <summary>
    /// Same paste flow as candy, writing the "spoon" child of the slot; its voice line differs from
    /// the others but shares the same throttle flag.
    /// </summary>
    public void onSpoonPastered(CollisionClickTool tool, Collider2D col)
    {
        if (!_ischanging)
        {
            _ischanging = true;
            if (_selectedBorder)
            {
                _selectedBorder.transform.SetParent(tool.transform);
                _selectedBorder.transform.localScale = new Vector3(1f, 1f, 1f);
                _selectedBorder.transform.localPosition = new Vector3(0, 0, 0);
            }
            else
            {
                Sprite borderSprite = Resources.Load<Sprite>("border_");
                _selectedBorder = new GameObject("border_");
                _selectedBorder.AddComponent<Image>().sprite = borderSprite;
                _selectedBorder.transform.SetParent(tool.transform);
                _selectedBorder.transform.localScale = new Vector3(1f, 1f, 1f);
                _selectedBorder.transform.localPosition = new Vector3(0, 0, 0);
            }
            ToolsImageLoader toolsImage = secondTools.GetComponentInChildren<ToolsImageLoader>();
            if (toolsImage != null)
            {
                toolsImage.showSelectBtn();
            }
            changeSpoonSprite("L6Dating/spoon/" + tool.toolIndex + ".png");
            StartCoroutine(resetChanging());

            if (!_play2ndtoolvo)
            {
                _play2ndtoolvo = true;
                AudioManager.Instance.PlaySoundEffect("Level_6/I like this color", 1f, 0, true);
                StartCoroutine(reset2ndToolVo());
            }
        }
    }
    /// <summary>
    /// Clears the shared voice throttle after 3.6 s, so at most one picker voice line starts in any
    /// 3.6 s window, across all four pickers.
    /// </summary>
    IEnumerator reset2ndToolVo()
    {
        yield return new WaitForSeconds(3.6f);
        _play2ndtoolvo = false;
    }
    /// <summary>
    /// Re-enables the candy hover box colliders, since the spoon pickers were pointed at that box,
    /// then marks the spoon slot done.
    /// </summary>
    void OnSpoonSelectPaster()
    {
        secondTools.hideTools();
        _toolsPlate.popTools();
        Collider2D[] cols = _candyHoverBox.GetComponentsInChildren<Collider2D>();
        foreach (Collider2D col in cols)
        {
            col.enabled = true;
        }
        _tool4finishMark[_tool4HoverIndex - 1] = true;
        checkSpoonFinish();
    }
    /// <summary>
    /// Finishes tool 4 after 1.1 s once both spoon slot flags are set.
    /// </summary>
    void checkSpoonFinish()
    {
        bool allFinish = true;
        for (int i = 0; i < _tool4finishMark.Length; i++)
        {
            if (!_tool4finishMark[i])
            {
                allFinish = false;
                break;
            }
        }
        if (allFinish)
        {
            StartCoroutine(delayFinish("tool4", 1.1f));
        }
    }
    void changeSpoonSprite(string path)
    {
        ResourcesLoader.Instance.loadStreamingAssets<Sprite>(path, (obj) =>
        {
            _rolls[_tool4HoverIndex - 1].transform.Find("spoon").GetComponent<SpriteRenderer>().sprite = obj as Sprite;
        });
    }

    #endregion
    #region  工具5
    /// <summary>
    /// Same lock toggle as tool 2, for the wrapper tool.
    /// </summary>
    void settool5Enable(bool tActive = true)
    {
        BaseTool tool = _l6UI.getTool("tool5");
        if (tool != null)
        {
            if (tActive)
            {
                tool.transform.Find("Mask").gameObject.SetActive(false);
                tool.GetComponent<UGUIDrag>().enabled = true;
                tool.clickToolSoundPath = "Tools/button36";
            }
            else
            {
                tool.transform.Find("Mask").gameObject.SetActive(true);
                tool.GetComponent<UGUIDrag>().enabled = false;
                tool.clickToolSoundPath = string.Empty;
            }
        }
    }
    /// <summary>
    /// Opens the wrapper picker for the chosen slot against its own wrapper hover box; otherwise it
    /// is set up like the other pickers.
    /// </summary>
    public void onTool5Hover(int index)
    {
        _tool5HoverIndex = index;
        _toolsPlate.hideTools();
        Transform second1ShadowContainer = secondTools.loadSecondTools("Ice2ndTools/Wrapper");
        ToolsImageLoader toolsImage = second1ShadowContainer.GetComponent<ToolsImageLoader>();
        toolsImage.OnSelectItem += OnWrapperSelectPaster;
        CollisionClickTool[] pasters = second1ShadowContainer.GetComponentsInChildren<CollisionClickTool>();
        for (int i = 0; i < pasters.Length; i++)
        {
            CollisionClickTool paster = pasters[i];
            paster.collidersContainer = _wrapperHoverBox;
            paster.updateContainer();
            paster.toolIndex = i + 1;
            paster.OnPastered += onWrapperPastered;
            if (i % 2 == 1)
            {
                string id = _l6UI.getSecondToolLockId(paster);
                _l6UI.lockTool(paster, id, StoreManager.MiniStoreType.DECORATION);
            }
        }
        secondTools.popTools();
    }
    /// <summary>
    /// Same paste flow, writing the "wrapper" child of the slot from
    /// "L6Dating/wrapper/&lt;toolIndex&gt;.png".
    /// </summary>
    public void onWrapperPastered(CollisionClickTool tool, Collider2D col)
    {
        if (!_ischanging)
        {
            _ischanging = true;
            if (_selectedBorder)
            {
                _selectedBorder.transform.SetParent(tool.transform);
                _selectedBorder.transform.localScale = new Vector3(1f, 1f, 1f);
                _selectedBorder.transform.localPosition = new Vector3(0, 0, 0);
            }
            else
            {
                Sprite borderSprite = Resources.Load<Sprite>("border_");
                _selectedBorder = new GameObject("border_");
                _selectedBorder.AddComponent<Image>().sprite = borderSprite;
                _selectedBorder.transform.SetParent(tool.transform);
                _selectedBorder.transform.localScale = new Vector3(1f, 1f, 1f);
                _selectedBorder.transform.localPosition = new Vector3(0, 0, 0);
            }
            ToolsImageLoader toolsImage = secondTools.GetComponentInChildren<ToolsImageLoader>();
            if (toolsImage != null)
            {
                toolsImage.showSelectBtn();
            }
            changeWrapperSprite("L6Dating/wrapper/" + tool.toolIndex + ".png");
            StartCoroutine(resetChanging());
            if (!_play2ndtoolvo)
            {
                _play2ndtoolvo = true;
                AudioManager.Instance.PlaySoundEffect("CommonVo/beautiful", 1f, 0f, true);
                StartCoroutine(reset2ndToolVo());
            }
        }
    }
    /// <summary>
    /// Re-enables the wrapper hover box colliders and marks the wrapper slot done.
    /// </summary>
    void OnWrapperSelectPaster()
    {
        secondTools.hideTools();
        _toolsPlate.popTools();
        Collider2D[] cols = _wrapperHoverBox.GetComponentsInChildren<Collider2D>();
        foreach (Collider2D col in cols)
        {
            col.enabled = true;
        }
        _tool5finishMark[_tool5HoverIndex - 1] = true;
        checkWrapperFinish();
    }
    /// <summary>
    /// Finishes tool 5 after 1.1 s once both wrapper slot flags are set.
    /// </summary>
    void checkWrapperFinish()
    {
        bool allFinish = true;
        for (int i = 0; i < _tool5finishMark.Length; i++)
        {
            if (!_tool5finishMark[i])
            {
                allFinish = false;
                break;
            }
        }
        if (allFinish)
        {
            StartCoroutine(delayFinish("tool5", 1.1f));
        }
    }
    void changeWrapperSprite(string path)
    {
        ResourcesLoader.Instance.loadStreamingAssets<Sprite>(path, (obj) =>
        {
            _rolls[_tool5HoverIndex - 1].transform.Find("wrapper").GetComponent<SpriteRenderer>().sprite = obj as Sprite;
        });
    }

    #endregion
    #endregion
    /// <summary>
    /// Runs after each delayed tool finish. The loop covers tools 2 to 5 only, so tool 1's state is
    /// not checked here. Every tool is tested without stopping early, and the level ends only when
    /// all four report finished.
    /// </summary>
    void checkAllFinish()
    {
        bool allfinishcheck = true;
        for (int i = 2; i < 6; i++)
        {
            BaseTool gTool = _l6UI.getTool("tool" + i);
            if (!gTool.toolFinished)
            {
                allfinishcheck = false;
            }
        }
        if (allfinishcheck)
        {
            // Hides the plate first, then shows the story note 0.7 s later.
            _toolsPlate.hideTools(0.1f);
            StartCoroutine(playNOte());
        }
    }
    IEnumerator playNOte()
    {
        yield return new WaitForSeconds(0.7f);
        // The end handler is attached right after the note is shown; each pass through here adds
        // another subscription.
        _storyNote.ShowNote();
        _storyNote.OnPlayEnd += LevelAllFinish;
    }
    void LevelAllFinish()
    {
        StartCoroutine(levelFinish());
    }
    /// <summary>
    /// After 1.6 s, spawns the finish particles at this component's position and saves the
    /// character's map position for the current level. It then returns to the "Map" scene and plays
    /// the finish sound.
    /// </summary>
    IEnumerator levelFinish()
    {
        yield return new WaitForSeconds(1.6f);
        showParticlesLevel(transform.position);
        GameData.Instance.setCharacterPosition(GameData.Instance.CurrentLevelId);
        MySceneManager.Instance.replaceSceneNoAds("Map", true, 1.9f);
        AudioManager.Instance.PlaySoundEffect("UI/levelFinish", 1f, 0, true);
    }
    protected void showParticlesLevel(Vector3 pos)
    {
        // Same pattern as showToolParticles: instantiate by resource name, parent under "/Canvas"
        // without keeping world position, then place at the world point.
        GameObject particles_finishlevel = GameObject.Instantiate(Resources.Load<GameObject>("particles_finishlevel"));
        particles_finishlevel.transform.SetParent(GameObject.Find("/Canvas").transform, false);
        particles_finishlevel.transform.position = pos;
    }
}
