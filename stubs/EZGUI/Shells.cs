// Stand-in for the EZ GUI widget kit: type shells; members are filled in by the EZ GUI stand-in files.
using UnityEngine;

public interface IUIObject { }
public interface IKeyFocusable { }
public interface IUIListObject : IUIObject { }
public delegate void EZValueChangedDelegate(IUIObject obj);
public partial struct POINTER_INFO { }
public partial struct EZDragDropParams { }
public partial class EZTransition { }
public partial class EZAnimation { }
public partial class SpriteRoot : MonoBehaviour { }
public partial class SpriteBase : SpriteRoot { }
public partial class AutoSpriteBase : SpriteBase { }
public partial class SimpleSprite : SpriteBase { }
public partial class PackedSprite : AutoSpriteBase { }
public partial class SpriteText : MonoBehaviour { }
public partial class ControlBase : MonoBehaviour, IUIObject { }
public partial class AutoSpriteControlBase : AutoSpriteBase, IUIObject { }
public partial class UIButton : AutoSpriteControlBase { }
public partial class UIButton3D : ControlBase { }
public partial class UIRadioBtn : AutoSpriteControlBase { }
public partial class UIStateToggleBtn : AutoSpriteControlBase { }
public partial class UITextField : AutoSpriteControlBase, IKeyFocusable { }
public partial class UIProgressBar : AutoSpriteControlBase { }
public partial class UISlider : AutoSpriteControlBase { }
public partial class UIPanelTab : UIRadioBtn { }
public partial class UIScrollList : MonoBehaviour, IUIObject { }
public partial class UIListItemContainer : MonoBehaviour, IUIListObject { }
public partial class UIPanelBase : MonoBehaviour, IUIObject { }
public partial class UIPanel : UIPanelBase { }
public partial class UIPanelManager : UIPanelBase { }
public partial class UIListItemContainer { public virtual void Start() { } public virtual void OnDestroy() { } }
