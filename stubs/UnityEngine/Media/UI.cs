// Stand-in for the Unity engine: UnityEngine.UI graphics and buttons. Nothing is drawn; a pointer click on an interactable button invokes onClick.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual Material material { get; set; }
        public bool raycastTarget { get; set; } = true;

        public virtual void SetAllDirty() { }
        public virtual void SetVerticesDirty() { }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        float fill = 1f;

        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get => overrideValue ?? sprite; set => overrideValue = value; }
        Sprite overrideValue;
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
        public int fillOrigin { get; set; }
        public bool fillClockwise { get; set; } = true;
        public bool preserveAspect { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Text : MaskableGraphic
    {
        string content = "";

        public virtual string text { get => content; set => content = value ?? ""; }
        public int fontSize { get; set; } = 14;
        public bool supportRichText { get; set; } = true;
        public float lineSpacing { get; set; } = 1f;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }

        public virtual bool IsInteractable() => interactable;
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [System.Serializable]
        public class ButtonClickedEvent : Events.UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        void Press()
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) Press();
        }

        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }
}
