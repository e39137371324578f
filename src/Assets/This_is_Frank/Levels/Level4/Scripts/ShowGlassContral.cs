using UnityEngine;
using DG.Tweening;

// Level 4: shows the glasses made in the glasses maker, in the chosen style.
public class ShowGlassContral : MonoBehaviour
{
    public SpriteRenderer _glass;
    public Animator _anim;

    public void showShowingGlass(float delay)
    {
        gameObject.SetActive(true);
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 0.4f).SetDelay(delay);
    }

    // styleName: the glasses chosen (its image is StreamingAssets L4Co/<name>.png).
    public void setGlassStyle(string styleName)
    {
        ResourcesLoader.Instance.loadStreamingAssets<Sprite>("L4Co/" + styleName + ".png", (Object obj) =>
        {
            if (obj != null)
                _glass.sprite = obj as Sprite;
        });
    }

    public void PlayAnim()
    {
        _anim.Play("ShowGlass");
    }
}
