/*
 * Tool for the volcano pop panel. While dragged, the target container's Image pulses in and out.
 * Touching an enabled target locks the tool, returns it, lights the image fully with a star effect
 * and sound, reports to _vocPop, and disables that collider so it counts once.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;

public class VolcanoPopTool : CollisionTriggerTool
{
    private Image _Shine;
    private bool _CanShowShine=false;
    private bool _isShineShowing = false;
    private Sequence _seq;

    public VolcanoPop _vocPop;

    protected override void Start()
    {
        base.Start();
        // Needs collidersContainer assigned; the pulsing image is read from it.
        _Shine = collidersContainer.GetComponent<Image>();
    }

    protected override void OnToolHover(Collider2D[] hoverObjs)
    {
        foreach (var collider in hoverObjs)
        {
            if (collider.enabled)
            {
                SetDragEnable(false);
                SetTouchEnable(false);
                m_drag.BackPosition();
                _CanShowShine = false;
                hoverConfirm();
                _vocPop.vocFinishOne(this);
                collider.enabled = false;
            }
            break;
        }
    }

    void hoverConfirm()
    {
        if (_Shine == null)
        {
            return;
        }
        else
        {
            // Killing the running pulse first stops its fade-out from undoing the fade to full.
            _seq.Kill();
            _Shine.DOFade(1, 0.1f);
            showFinishParticles(transform.position);
        }
    }

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        _CanShowShine = true;
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        _CanShowShine = false;
    }

    private void Update()
    {
        if (_CanShowShine)
        {
            ShowShine();
        }
    }

    void ShowShine()
    {
        // A new 0.8 s fade-in/fade-out cycle starts only after the last completes, so Update gives
        // a steady pulse instead of stacked tweens.
        if (!_isShineShowing)
        {
            _isShineShowing = true;
            _seq = DOTween.Sequence();
            _seq.Append(_Shine.DOFade(1, 0.4f))
                .Append(_Shine.DOFade(0, 0.4f))
                .OnComplete(()=> 
                {
                    _isShineShowing = false;
                })
                .Play();
        }
    }

    protected void showFinishParticles(Vector3 pos)
    {
        // The effect is parented under the container's grandparent with worldPositionStays false,
        // then placed at pos in world space.
        GameObject item = Instantiate(Resources.Load<GameObject>("1toolstarUI"));
        // 设定父节点和坐标。
        item.transform.SetParent(collidersContainer.parent.parent, false);
        item.transform.position = pos;
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
    }
}
