// Replacement for the NGUI UI library (global namespace, as NGUI has it), not NGUI's code: a small
// working version of the members that the project calls, written from its callers.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color;
    protected UIDrawCall.OnRenderCallback mOnRender;

    public virtual Material material { get; set; }
    public virtual Texture mainTexture { get; set; }

    public UIDrawCall.OnRenderCallback onRender
    {
        get { return mOnRender; }
        set { mOnRender = value; }
    }

    protected void Awake()
    {
        OnAwake();
    }

    protected void Start()
    {
        OnStart();
    }

    protected virtual void OnAwake()
    {
    }

    protected virtual void OnStart()
    {
    }
}

public class UIBasicSprite : UIWidget
{
    public enum Flip
    {
        Nothing,
        Horizontally,
        Vertically,
        Both,
    }

    public Flip flip;
}

public class UISprite : UIBasicSprite
{
    public UIAtlas atlas;
    public string spriteName;

    /// <summary>
    /// The material set on the widget, else its atlas's.
    /// </summary>
    public override Material material
    {
        get
        {
            if (base.material != null)
            {
                return base.material;
            }
            return atlas != null ? atlas.spriteMaterial : null;
        }
    }

    public override Texture mainTexture
    {
        get
        {
            Material mat = material;
            return mat != null ? mat.mainTexture : null;
        }
    }

    public UISpriteData GetAtlasSprite()
    {
        return atlas != null ? atlas.GetSprite(spriteName) : null;
    }
}

public class UITexture : UIBasicSprite
{
}

public class UIAtlas : MonoBehaviour
{
    public Material spriteMaterial;
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string name)
    {
        foreach (UISpriteData sprite in spriteList)
        {
            if (sprite.name == name)
            {
                return sprite;
            }
        }
        return null;
    }
}

/// <summary>
/// A sprite's pixel rect in its atlas, measured from the atlas's top-left.
/// </summary>
public class UISpriteData
{
    public string name;
    public int x, y, width, height;
}

public class UIPanel : MonoBehaviour
{
}

public class UIDrawCall
{
    public delegate void OnRenderCallback(Material mat);
}

public static class NGUITools
{
    /// <summary>
    /// The first T on the object itself or on one of its parents, nearest first.
    /// </summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T found = t.gameObject.GetComponent<T>();
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static GameObject AddChild(GameObject parent)
    {
        GameObject child = new GameObject();
        child.transform.parent = parent.transform;
        return child;
    }
}

public static class NGUIMath
{
    /// <summary>
    /// A pixel rect measured from the texture's top-left into texture coordinates from its
    /// bottom-left.
    /// </summary>
    public static Rect ConvertToTexCoords(Rect rect, int width, int height)
    {
        return new Rect(rect.x / width, 1f - (rect.y + rect.height) / height, rect.width / width, rect.height / height);
    }
}

public class UILabel : MonoBehaviour
{
}

public class UISpriteAnimation : MonoBehaviour
{
}

public class UIEventListener : MonoBehaviour
{
}
