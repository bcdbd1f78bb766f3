/*
 * Extends an NGUI sprite with a switchable replacement material, visibility and interaction
 * toggles, and helpers that copy the sprite's atlas region into a standalone render texture.
 * SetGray and SetNormal set or clear grayMaterial, which the material getter returns in place of
 * the normal material, then restart the parent panel so it redraws with the change. The
 * Convert2Texture overloads share one static cut material. Each builds a matrix from the sprite's
 * UV rectangle and blits the atlas texture through it into a render texture sized to the sprite.
 * The instance overload caches its result in divideSprite, which OnDestroy destroys.
 */
using UnityEngine;
using System;

public class UISpriteEx : UISprite
{
    /// <summary>
    /// Parent panel, found on the first RefreshPanel call and cached for later calls.
    /// </summary>
    protected UIPanel panelObj = null;
    /// <summary>
    /// One material for every instance, created on the first SetGray; the material getter rewrites
    /// its mainTexture on each read, so it holds the texture of whichever sprite read it last.
    /// </summary>
    protected static Material sharedGrayMaterial = null;
    /// <summary>
    /// Non-null while the replacement material is in use; the material getter checks it.
    /// </summary>
    protected Material grayMaterial = null;

    /// <summary>
    /// Shared by all Convert2Texture overloads; GetCutSpriteMat creates it on first use.
    /// </summary>
    protected static Material cutSpriteMaterial = null;
    /// <summary>
    /// Render texture cached by the instance Convert2Texture; this component both creates and
    /// destroys it.
    /// </summary>
    private RenderTexture divideSprite;

    public override Material material
    {
        get
        {
            Material mat = base.material;
            if (mat == null)
            {
                // Falls back to the atlas material when the base has none, so the replacement
                // material can still take the atlas texture.
                mat = atlas != null ? atlas.spriteMaterial : null;
            }
            if (grayMaterial != null)
            {
                // The shared material's texture is reset on every read because other sprites may
                // have set it to theirs.
                grayMaterial.mainTexture = mat != null ? mat.mainTexture : null;
                return grayMaterial;
            }
            return mat;
        }
    }

    protected override void OnStart()
    {
        base.OnStart();
        onRender = OnRender;
    }

    /// <summary>
    /// 设置灰度属性
    /// </summary>
    public void SetGray()
    {
        // Created only once, so the mainTexture given here is the first caller's; the material
        // getter overwrites it per read.
        if (sharedGrayMaterial == null)
            sharedGrayMaterial = new Material(Shader.Find("Unlit/NGUI_TintColor"))
            {
                hideFlags = HideFlags.HideAndDontSave,
                mainTexture = mainTexture
            };
        grayMaterial = sharedGrayMaterial;        
        RefreshPanel(this.gameObject);
    }

    /// <summary>
    /// 注意坐标的背光材质里可能没有alpha值通道，因此把背光色的alpha值不要去靠近0
    /// </summary>
    /// <param name="color"></param>
    public void TintColor(Color color)
    {
        this.SetGray();
        this.color = color;
    }

    /// <summary>
    /// 设置可见(image的大小设置为1*1,可看到,设置为0*0,不可见)
    /// </summary>
    /// <param name="isVisible"></param>
    public void SetVisible(bool isVisible)
    {
        // Zero scale collapses the widget and its children; true resets to unit scale, discarding
        // any other scale set before.
        if (isVisible)
        {
            transform.localScale = Vector3.one;
        }
        else
        {
            transform.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// 设置可交互
    /// </summary>
    /// <param name="isEnabled"></param>
    public void SetEnabled(bool isEnabled)
    {
        // Enabling turns the BoxCollider, if any, back on and clears the replacement material;
        // disabling turns the collider off and applies SetGray. Without a BoxCollider only the
        // material changes.
        if (isEnabled)
        {
            BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
            if (boxCollider)
            {
                boxCollider.enabled = true;
            }

            SetNormal();
        }
        else
        {
            BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
            if (boxCollider)
            {
                boxCollider.enabled = false;
            }

            SetGray();
        }
    }

    /// <summary>
    /// 还原Texture
    /// </summary>
    public void SetNormal()
    {
        // With the field cleared, the getter returns the normal material again.
        grayMaterial = null;
        RefreshPanel(this.gameObject);
    }

    /// <summary>
    /// Referesh materials.
    /// </summary>
    private void RefreshPanel(GameObject go)
    {        
        // The panel is searched upward once and then reused from the field.
        if (panelObj == null)
        {
            panelObj = NGUITools.FindInParents<UIPanel>(go);
        }
        
        if (panelObj != null)
        {
            // Disabling and then enabling the panel runs its OnDisable and OnEnable handlers, so
            // it redraws its widgets with the current material.
            panelObj.enabled = false;
            panelObj.enabled = true;
        }
    }

    /// <summary>
    /// 这个方法必须绑定
    /// </summary>
    /// <param name="material"></param>
    void OnRender(Material material)
    {
    }

    /// <summary>
    /// The cut kept by Convert2Texture goes with the sprite.
    /// </summary>
    void OnDestroy()
    {
        if (divideSprite != null)
        {
            Destroy(divideSprite);
        }
    }

    /// <summary>
    /// 获取UISprite在其中的UV坐标
    /// </summary>
    /// <param name="sprite"></param>
    /// <returns></returns>
    static Vector4 GetSpriteDrawingUV(UISprite sprite)
    {
        // Without an atlas or a matching sprite the result is a zero vector, which makes the
        // convert matrix scale everything to zero.
        if (sprite == null || sprite.atlas == null)
        {
            return Vector4.zero;
        }

        var sd = sprite.atlas.GetSprite(sprite.spriteName);
        if (sd == null)
        {
            return Vector4.zero;
        }

        Texture tex = sprite.mainTexture;

        // Pixel rectangle of the sprite in the atlas, normalized next by the texture size; e.g.
        // x=64 and width=64 in a 256-wide atlas give xMin 0.25 and xMax 0.5.
        Rect tempRect = new Rect(sd.x, sd.y, sd.width, sd.height);

        // Convert to texture coordinates
        tempRect = NGUIMath.ConvertToTexCoords(tempRect, tex.width, tex.height);

        // Choose the correct flipping mode
        switch (sprite.flip)
        {
            // The result holds start u, start v, end u, end v; a flip swaps start and end on that
            // axis, so Horizontally turns (0.25, ·, 0.5, ·) into (0.5, ·, 0.25, ·).
            case UIBasicSprite.Flip.Horizontally:
                return new Vector4(tempRect.xMax, tempRect.yMin, tempRect.xMin, tempRect.yMax);

            case UIBasicSprite.Flip.Vertically:
                return new Vector4(tempRect.xMin, tempRect.yMax, tempRect.xMax, tempRect.yMin);

            case UIBasicSprite.Flip.Both:
                return new Vector4(tempRect.xMax, tempRect.yMax, tempRect.xMin, tempRect.yMin);

            default:
                return new Vector4(tempRect.xMin, tempRect.yMin, tempRect.xMax, tempRect.yMax);
        }
    }

    /// <summary>
    /// UI Convert method
    /// </summary>
    /// <returns></returns>
    static Material GetCutSpriteMat()
    {
        // Lazily creates the shared material; callers invoke this only for that side effect and
        // then read cutSpriteMaterial directly.
        if (cutSpriteMaterial == null)
            cutSpriteMaterial = new Material(Shader.Find("Unlit/CutSprite"))
            {
                hideFlags = HideFlags.HideAndDontSave,                
            };
        return cutSpriteMaterial;
    }

    /// <summary>
    /// 转换特定UISprite, 根据spriteName,性能开销不算太大
    /// </summary>
    /// <param name="isRefrash">是否刷新成图片，可能会导致抖动，默认是不刷新</param>
    /// <returns></returns>
    public Texture Convert2Texture(bool isRefrash = false)
    {
        // Without a texture, null is returned and the cache is left untouched.
        if (mainTexture == null)
        {
            return null;
        }

        GetCutSpriteMat();

        //划分梯花的字段，当isRefrash为true时才刷新成图片，可能会导致抖动，默认是不刷新
        if (divideSprite == null || isRefrash)
        {
            // A rebuild destroys the previous render texture before replacing it.
            if (divideSprite != null)
            {
                Destroy(divideSprite);
            }
            // If creation fails the field stays null, so the next call tries again.
            divideSprite = CreateRTfromSpriteSize(this);
            if (divideSprite == null)
            {
                return null;
            }

            Vector4 spriteUVArea = GetSpriteDrawingUV(this);
            // The diagonal holds the UV size and the last row the UV start: a row vector (u, v, 0,
            // 1) times it gives (x + u·(z−x), y + v·(w−y)), mapping 0..1 onto the sprite
            // rectangle. With x=0.25 and z=0.5, u=0.5 maps to 0.375; a flip makes the size
            // negative, which mirrors the image.
            Matrix4x4 convertMatrix = new Matrix4x4();
            convertMatrix.SetRow(0, new Vector4(spriteUVArea.z - spriteUVArea.x, 0, 0, 0));
            convertMatrix.SetRow(1, new Vector4(0, spriteUVArea.w - spriteUVArea.y, 0, 0));
            convertMatrix.SetRow(2, new Vector4(0, 0, 1, 0));
            convertMatrix.SetRow(3, new Vector4(spriteUVArea.x, spriteUVArea.y, 0, 1));
            cutSpriteMaterial.SetMatrix("_ConvertMatrix", convertMatrix);
            // The whole atlas texture goes through the cut material into the sprite-sized target.
            Graphics.Blit(this.mainTexture, divideSprite, cutSpriteMaterial);
        }

        // Later calls return the same cached texture, even after the sprite name changes, unless
        // isRefrash is true.
        return divideSprite;
    }   

    /// <summary>
    /// Makes the same cut as the instance overload, but into a new render texture on every call;
    /// the caller owns it and must destroy it.
    /// </summary>
    public static RenderTexture Convert2Texture(UISprite sprite)
    {
        if (sprite == null)
        {
            return null;
        }

        if(sprite.mainTexture == null)
        {
            return null;
        }

        GetCutSpriteMat();

        RenderTexture result = CreateRTfromSpriteSize(sprite);
        if (result == null)
        {
            return null;
        }
        Vector4 spriteUVArea = GetSpriteDrawingUV(sprite);
        Matrix4x4 convertMatrix = new Matrix4x4();
        convertMatrix.SetRow(0, new Vector4(spriteUVArea.z - spriteUVArea.x, 0, 0, 0));
        convertMatrix.SetRow(1, new Vector4(0, spriteUVArea.w - spriteUVArea.y, 0, 0));
        convertMatrix.SetRow(2, new Vector4(0, 0, 1, 0));
        convertMatrix.SetRow(3, new Vector4(spriteUVArea.x, spriteUVArea.y, 0, 1));
        cutSpriteMaterial.SetMatrix("_ConvertMatrix", convertMatrix);
        Graphics.Blit(sprite.mainTexture, result, cutSpriteMaterial);

        return result;
    }    

    /// <summary>
    /// Draws into the caller's render texture without resizing it. On a null sprite, a null rt or a
    /// missing texture, rt comes back untouched.
    /// </summary>
    public static RenderTexture Convert2Texture(UISprite sprite, RenderTexture rt)
    {
        if (sprite == null || rt == null)
        {
            return rt;
        }

        if (sprite.mainTexture == null)
        {
            return rt;
        }

        GetCutSpriteMat();
        Vector4 spriteUVArea = GetSpriteDrawingUV(sprite);
        Matrix4x4 convertMatrix = new Matrix4x4();
        convertMatrix.SetRow(0, new Vector4(spriteUVArea.z - spriteUVArea.x, 0, 0, 0));
        convertMatrix.SetRow(1, new Vector4(0, spriteUVArea.w - spriteUVArea.y, 0, 0));
        convertMatrix.SetRow(2, new Vector4(0, 0, 1, 0));
        convertMatrix.SetRow(3, new Vector4(spriteUVArea.x, spriteUVArea.y, 0, 1));
        cutSpriteMaterial.SetMatrix("_ConvertMatrix", convertMatrix);
        Graphics.Blit(sprite.mainTexture, rt, cutSpriteMaterial);

        return rt;
    }

    /// <summary>
    /// 根据sprite尺寸的大小,转换成对应的rt
    /// </summary>
    /// <param name="sprite"></param>
    /// <returns></returns>
    public static RenderTexture CreateRTfromSpriteSize(UISprite sprite)
    {
        if (sprite == null)
        {
            return null;
        }

        if (sprite.atlas == null)
        {
            return null;
        }

        UISpriteData sd = sprite.GetAtlasSprite();
        if (sd == null)
        {
            return null;
        }

        // Sized in pixels to the sprite's atlas rectangle, with no depth buffer; point filtering
        // keeps the copied pixels unsmoothed.
        RenderTexture rt = new RenderTexture(sd.width, sd.height, 0);
        rt.filterMode = FilterMode.Point;
        // The frame count in the name tells apart textures made for the same sprite.
        rt.name = sd.name + " rt " + Time.frameCount;

        return rt;
    }

    public static UISprite CreateTemUISprite()
    {
        // Placed far from the origin; the new GameObject is not destroyed here, so the caller must
        // do it.
        GameObject spriteObject = new GameObject("temporary uisprite");
        spriteObject.transform.position = new Vector3(100000, 10000, 0);
        return spriteObject.AddComponent<UISprite>();
    }
}
