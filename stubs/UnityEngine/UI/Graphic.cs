// Stand-in for the Unity engine: UnityEngine.UI graphics (Graphic, Image, Text, mesh effects); they hold their state, nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;

        public static Material defaultGraphicMaterial { get; } = new Material { name = "Default UI Material" };

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual Material defaultMaterial => defaultGraphicMaterial;
        public virtual Material material { get => m_Material != null ? m_Material : defaultMaterial; set => m_Material = value; }

        public RectTransform rectTransform => transform as RectTransform;
        public virtual void SetMaterialDirty() { }
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Type m_Type;
        [SerializeField] private float m_FillAmount = 1f;

        private Sprite _overrideSprite;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Sprite overrideSprite { get => _overrideSprite != null ? _overrideSprite : m_Sprite; set => _overrideSprite = value; }
        public Type type { get => m_Type; set => m_Type = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }

        /// <summary>Sizes the rect to the sprite's pixel size.</summary>
        public override void SetNativeSize()
        {
            Sprite s = overrideSprite;
            if (s == null || rectTransform == null) return;
            // This takes the sprite's rect size directly, with no pixels-per-unit scaling, and
            // leaves anchorMax unchanged. Unity's Image sets anchorMax to anchorMin first.
            rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }
    }
}
