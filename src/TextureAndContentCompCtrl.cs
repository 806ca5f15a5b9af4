/*
 * Shows an icon with an optional label. UpdateContent takes the label from args.Name and a
 * Resources path from args.Data. An empty path leaves the icon untouched. Otherwise the texture is
 * loaded and shown over its full UV rect. ClearContent empties both the label and the icon.
 */
using UnityEngine;

public class TextureAndContentCompCtrl : AbstractCompCtrl
{
    public SimpleSprite icon;
    public SpriteText labelText;
    private string src;

    public string Src
    {
        get { return src; }
    }

    protected override void Awake()
    {
        base.Awake();

        // Fields left unassigned fall back to the first matching component under this transform.
        if (null == labelText)
            labelText = this.transform.GetComponentInChildren<SpriteText>();

        if (null == icon)
            icon = this.transform.GetComponentInChildren<SimpleSprite>();
    }

    protected override void Init()
    {
        base.Init();
    }

    protected override void LoadContent (object sender, ChangeUIEventArgs args)
	{
	}
	
	protected override void UpdateContent (object sender, ChangeUIEventArgs args)
	{
        // An empty Name keeps the current label.
        if (!string.IsNullOrEmpty(args.Name))
            labelText.Text = args.Name;

		src = args.Data as string;
        // src is stored before this check, so IsTextureNull reports on the latest Data.
        if (IsTextureNull())
            return;
		Texture2D texture = Resources.Load(src) as Texture2D;
		icon.renderer.materials[0].mainTexture = texture;
		icon.SetUVs (Rect.MinMaxRect (0, 0, 1, 1));
	}

    public bool IsTextureNull()
    {
        return string.IsNullOrEmpty(src);
    }

    public void ClearContent()
    {
        labelText.Text = string.Empty;
        icon.Clear();
    }
}
