// Stand-in for UnityEngine.UI (headless): Graphic, Image, Text, Canvas, CanvasGroup keep what is set on them.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// These components only hold their fields. An unset Graphic.material builds and keeps its own
    /// UI/Default material, where Unity returns the shared default material.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        [SerializeField] Material m_Material;
        public Material material { get => m_Material ?? (m_Material = new Material(Shader.Find("UI/Default"))); set => m_Material = value; }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }
}
