/*
 * A level marker on the map: the lock state picks the sprite, and a click is forwarded to Map and
 * plays a squash-and-stretch bounce.
 */
using UnityEngine;
using DG.Tweening;

public class MapLevel : MonoBehaviour
{
    public Map _map;
    public int levelId;
	
	public Sprite lockSprite;
	public Sprite unlockSprite;

    /// <summary>
    /// Blocks new clicks until the X-scale sequence has finished.
    /// </summary>
    private bool _isPlaying;

	/// <summary>
	/// Stays locked until showLocked is called.
	/// </summary>
	bool m_locked = true;

	public bool Locked
	{
		get{ return m_locked; }
	}
	
	void Start ()
    {
		this.gameObject.GetComponent<SpriteTouch>().onClick.AddListener(OnSpriteClick);
        
	}

	public void showLocked(bool islock)
	{
		m_locked = islock;
		GetComponent<SpriteRenderer>().sprite = m_locked ? lockSprite : unlockSprite;
	}

	/// <summary>
	/// Shows the unlocked sprite without changing m_locked.
	/// </summary>
	public void showPosition()
	{
		GetComponent<SpriteRenderer>().sprite = unlockSprite;
	}
    void OnSpriteClick()
    {
        if (_isPlaying==false)
        {
            _isPlaying = true;
            _map.OnClickButton(this.gameObject);
            Sequence s = DOTween.Sequence();

            // All targets are computed from the scale at click time, before any tween runs; with x
            // = 1 the steps are 0.7, 1.25, 0.9 and 1 over 0.35 s. The Y sequence runs in parallel
            // in the opposite phase.
            s.Append(transform.DOScaleX(transform.localScale.x * 0.7f, 0.1f));
            s.Append(transform.DOScaleX(transform.localScale.x * 1.25f, 0.1f));
            s.Append(transform.DOScaleX(transform.localScale.x * 0.9f, 0.1f));
            s.Append(transform.DOScaleX(transform.localScale.x * 1f, 0.05f));
            s.Play().OnComplete(() =>
            {
                _isPlaying = false;
            });

            Sequence s2 = DOTween.Sequence();
            s2.Append(transform.DOScaleY(transform.localScale.y * 1.25f, 0.1f));
            s2.Append(transform.DOScaleY(transform.localScale.y * 0.7f, 0.1f));
            s2.Append(transform.DOScaleY(transform.localScale.y * 1.1f, 0.1f));
            s2.Append(transform.DOScaleY(transform.localScale.y * 1f, 0.05f));
            s2.Play();
        }
    }
}
