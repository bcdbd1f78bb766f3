/*
 * Checks the UISpriteEx and UITextureEx jobs: grey, tint, enable, show, cutting a sprite to a
 * render texture, blur, combining textures and copying a render texture. It reads the shared
 * private static materials by reflection to see what was last set on them. Because those
 * materials, RenderTexture.active and the buffer counter are process-wide, the assembly attribute
 * runs the test classes one at a time. A final theory checks that each shader the code uses ships
 * in Resources and declares the uniforms the code sets.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Widgets
{
    private static readonly Color Orange = new Color(1, 0.5f, 0, 1);

    /// <summary>
    /// As the engine makes a widget: under an object with a UIPanel, set up while inactive, then
    /// woken and started.
    /// </summary>
    private static T Widget<T>(Action<T> setup) where T : UIWidget, new()
    {
        GameObject panel = new GameObject("panel");
        panel.AddComponent<UIPanel>();
        GameObject go = NGUITools.AddChild(panel);
        // The object goes inactive before the widget is added, so setup runs before Awake and
        // Start.
        go.SetActive(false);
        T widget = go.AddComponent<T>();
        setup(widget);
        go.SetActive(true);
        return widget;
    }

    private static UIAtlas Atlas()
    {
        UIAtlas atlas = new GameObject("atlas").AddComponent<UIAtlas>();
        atlas.spriteMaterial = new Material(new Shader { name = "Unlit/Transparent Colored" }) { mainTexture = new Texture2D(256, 256) };
        atlas.spriteList.Add(new UISpriteData { name = "icon", x = 64, y = 0, width = 32, height = 32 });
        return atlas;
    }

    private static UISpriteEx Sprite(UIBasicSprite.Flip flip = UIBasicSprite.Flip.Nothing)
    {
        return Widget<UISpriteEx>(s => { s.atlas = Atlas(); s.spriteName = "icon"; s.flip = flip; });
    }

    private static UITextureEx TextureWidget(Texture texture)
    {
        return Widget<UITextureEx>(t => t.mainTexture = texture);
    }

    private static Material Shared(string field)
    {
        Type type = field == "cutSpriteMaterial" ? typeof(UISpriteEx) : typeof(UITextureEx);
        // The shared materials are static fields, one of each per class, so every widget of that
        // class uses the same one.
        return (Material)type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    }

    private static Vector4 Matrix(int row)
    {
        // The matrix holds whatever the most recent cut left on the shared cut material.
        return Shared("cutSpriteMaterial").GetMatrix("_ConvertMatrix").GetRow(row);
    }

    [Fact]
    public void SpriteGreyTintAndNormal()
    {
        UISpriteEx first = Sprite(), second = Sprite();
        first.SetGray();
        second.TintColor(Orange);

        Assert.Equal("Unlit/NGUI_TintColor", first.material.shader.name);
        // TintColor uses the same shared grey material as SetGray, and each widget still draws its
        // own atlas texture through it.
        Assert.Same(first.material, second.material);
        Assert.Same(first.atlas.spriteMaterial.mainTexture, first.material.mainTexture);
        Assert.Same(second.atlas.spriteMaterial.mainTexture, second.material.mainTexture);
        Assert.Equal(Orange, second.color);
        first.SetNormal();
        Assert.Same(first.atlas.spriteMaterial, first.material);
    }

    [Fact]
    public void EnableAndShowBothWidgets()
    {
        UISpriteEx sprite = Sprite();
        BoxCollider collider = sprite.gameObject.AddComponent<BoxCollider>();
        UITextureEx texture = TextureWidget(new Texture2D(8, 8));

        sprite.SetEnabled(false);
        texture.SetEnabled(false);
        Assert.False(collider.enabled);
        Assert.Equal("Unlit/NGUI_TintColor", sprite.material.shader.name);
        Assert.True(texture.IsGray);
        sprite.SetEnabled(true);
        texture.SetEnabled(true);
        Assert.True(collider.enabled);
        Assert.Same(sprite.atlas.spriteMaterial, sprite.material);
        Assert.False(texture.IsGray);

        sprite.SetVisible(false);
        texture.SetVisible(false);
        Assert.Equal(Vector3.zero, sprite.transform.localScale);
        Assert.Equal(Vector3.zero, texture.transform.localScale);
        sprite.SetVisible(true);
        texture.SetVisible(true);
        Assert.Equal(new Vector3(1, 1, 1), sprite.transform.localScale);
        Assert.Equal(new Vector3(1, 1, 1), texture.transform.localScale);
    }

    [Fact]
    public void SpriteCutToRenderTexture()
    {
        UISpriteEx sprite = Sprite();
        Texture cut = sprite.Convert2Texture();

        RenderTexture rt = Assert.IsType<RenderTexture>(cut);
        Assert.Equal("icon rt 0", rt.name);
        // The render texture takes the icon's pixel size, 32x32.
        Assert.Equal(new[] { 32, 32 }, new[] { rt.width, rt.height });
        Assert.Equal(FilterMode.Point, rt.filterMode);
        // Row 0 holds the cut's width in texture coordinates, 32/256 = 0.125; row 1 holds its
        // height.
        Assert.Equal(new Vector4(0.125f, 0, 0, 0), Matrix(0));
        Assert.Equal(new Vector4(0, 0.125f, 0, 0), Matrix(1));
        // Row 3 holds the cut's corner, x 64/256 = 0.25 and y 1 − 32/256 = 0.875, with w set to 1.
        Assert.Equal(new Vector4(0.25f, 0.875f, 0, 1), Matrix(3));
        // The instance method caches the cut. Passing true makes a new one and destroys the old,
        // so the old one then reads false.
        Assert.Same(cut, sprite.Convert2Texture());
        Texture refreshed = sprite.Convert2Texture(true);
        Assert.NotSame(cut, refreshed);
        Assert.False(cut);
        // The static form makes a new render texture on each call; given a target, it draws into
        // that target and returns it.
        Assert.NotSame(UISpriteEx.Convert2Texture(sprite), UISpriteEx.Convert2Texture(sprite));
        RenderTexture target = new RenderTexture(64, 64, 0);
        Assert.Same(target, UISpriteEx.Convert2Texture(sprite, target));

        UISprite temporary = UISpriteEx.CreateTemUISprite();
        Assert.Equal("temporary uisprite", temporary.gameObject.name);
        // The temporary sprite is parked at x 100000.
        Assert.Equal(100000, temporary.transform.position.x);
        UnityEngine.Object.Destroy(sprite.gameObject);
        // Destroying the widget's object also destroys its cached render texture.
        Assert.False(refreshed);
    }

    [Theory]
    [InlineData(UIBasicSprite.Flip.Nothing, 0.25f, 0.875f, 0.375f, 1f)]
    [InlineData(UIBasicSprite.Flip.Horizontally, 0.375f, 0.875f, 0.25f, 1f)]
    [InlineData(UIBasicSprite.Flip.Vertically, 0.25f, 1f, 0.375f, 0.875f)]
    [InlineData(UIBasicSprite.Flip.Both, 0.375f, 1f, 0.25f, 0.875f)]
    public void FlipSwapsTheCutRect(UIBasicSprite.Flip flip, float xMin, float yMin, float xMax, float yMax)
    {
        UISpriteEx.Convert2Texture(Sprite(flip));

        Assert.Equal(xMax - xMin, Matrix(0).x);
        Assert.Equal(yMax - yMin, Matrix(1).y);
        Assert.Equal(new Vector4(xMin, yMin, 0, 1), Matrix(3));
    }

    [Fact]
    public void SpriteCutWithoutASpriteToCut()
    {
        UISpriteEx unknown = Widget<UISpriteEx>(s => { s.atlas = Atlas(); s.spriteName = "missing"; });
        RenderTexture rt = new RenderTexture(16, 16, 0);
        Assert.Same(rt, UISpriteEx.Convert2Texture(unknown, rt));
        // A sprite name the atlas lacks leaves an all-zero rect, so the matrix has no scale and
        // only w = 1 in row 3.
        Assert.Equal(Vector4.zero, Matrix(0));
        Assert.Equal(new Vector4(0, 0, 0, 1), Matrix(3));

        UISpriteEx noAtlas = Widget<UISpriteEx>(s => { });
        Assert.Null(noAtlas.Convert2Texture());
        Assert.Null(UISpriteEx.Convert2Texture(noAtlas));
        Assert.Null(UISpriteEx.CreateRTfromSpriteSize(noAtlas));
        Assert.Same(rt, UISpriteEx.Convert2Texture(noAtlas, rt));
        Assert.Null(UISpriteEx.Convert2Texture(null));
        // The cut fails with null when there is no atlas, no sprite widget or a null target. When
        // only the atlas is missing, a given target is returned untouched.
        Assert.Null(UISpriteEx.Convert2Texture(Sprite(), null));
    }

    [Fact]
    public void TextureGreyTintAndNormal()
    {
        Texture2D photo = new Texture2D(64, 64);
        UITextureEx texture = TextureWidget(photo);
        texture.TintColor(Orange);

        Assert.True(texture.IsGray);
        Assert.Equal("Unlit/NGUI_TintColor", texture.material.shader.name);
        Assert.Equal(Orange, texture.color);
        texture.SetNormal();
        Assert.False(texture.IsGray);
        // SetNormal leaves the texture widget with no material at all; setting IsGray puts the
        // grey material back.
        Assert.Null(texture.material);
        Assert.Same(photo, texture.mainTexture);
        texture.IsGray = true;
        Assert.NotNull(texture.material);
        texture.IsGray = false;
        Assert.Null(texture.material);
    }

    [Fact]
    public void TextureStartAppliesTheSavedFlags()
    {
        UITextureEx texture = Widget<UITextureEx>(t =>
        {
            t.mainTexture = new Texture2D(64, 32);
            foreach (string flag in new[] { "isGray", "isBlur" })
            {
                // These private flags are set before the widget wakes, so Start applies both grey
                // and blur.
                typeof(UITextureEx).GetField(flag, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(t, true);
            }
        });

        Assert.Equal("Unlit/NGUI_TintColor", texture.material.shader.name);
        Assert.IsType<RenderTexture>(texture.mainTexture);
    }

    [Fact]
    public void TextureBlurAndBack()
    {
        Texture2D photo = new Texture2D(512, 256);
        UITextureEx texture = TextureWidget(photo);
        texture.IsBlur = true;
        texture.SetBlur();

        RenderTexture blurred = Assert.IsType<RenderTexture>(texture.mainTexture);
        // The blurred render texture matches the source's 512x256 size.
        Assert.Equal(new[] { 512, 256 }, new[] { blurred.width, blurred.height });
        Assert.Equal("Unlit/NGUI_GaussianBlur", Shared("sharedBlurMaterial").shader.name);
        Assert.Equal(2.75f, Shared("sharedBlurMaterial").GetFloat("_DownSampleValue"));
        texture.BlurIterations = 2;
        texture.Refrash();
        // Refrash redraws into the same render texture with the new iteration count, and the
        // shared blur material now holds 1.75.
        Assert.Equal(1.75f, Shared("sharedBlurMaterial").GetFloat("_DownSampleValue"));
        Assert.Same(blurred, texture.mainTexture);
        texture.SetNormal();
        Assert.False(texture.IsBlur);
        // SetNormal turns blur off and gives back the original texture.
        Assert.Same(photo, texture.mainTexture);

        UITextureEx empty = TextureWidget(null);
        empty.SetBlur();
        Assert.True(empty.IsBlur);
        // Without a texture, SetBlur only records the flag.
        Assert.Null(empty.mainTexture);

        UITextureEx destroyed = TextureWidget(new Texture2D(96, 48));
        destroyed.SetBlur();
        Texture held = destroyed.mainTexture;
        UnityEngine.Object.Destroy(destroyed.gameObject);
        // Destroying the widget returns its blurred render texture to the temporary pool, so a
        // request of the same size gets that same object back.
        Assert.Same(held, RenderTexture.GetTemporary(96, 48, 0));
    }

    [Fact]
    public void CombineTwoTextures()
    {
        Texture2D photo = new Texture2D(512, 256), badge = new Texture2D(128, 128);
        Texture combined = UITextureEx.CombineTexture(photo, badge, eTextureCombineType.Cover, eTextureAdaptiveType.NativeSize, new Vector4(0.1f, 0.2f, 0.9f, 0.9f));

        Assert.IsType<RenderTexture>(combined);
        Assert.Equal(new[] { 512, 256 }, new[] { combined.width, combined.height });
        Material material = Shared("combineTextureMaterial");
        Assert.Equal("Unlit/CombineTexture", material.shader.name);
        Assert.Same(badge, material.GetTexture("_ParamTexture"));
        Vector4 area = material.GetVector("_UVArea");
        // NativeSize keeps the offset 0.1, 0.2 and adds the badge's size over the photo's: 0.1 +
        // 128/512 = 0.35 and 0.2 + 128/256 = 0.7.
        Assert.Equal(new[] { 0.1f, 0.2f, 0.35f, 0.7f }, new[] { area.x, area.y, area.z, area.w }, (a, b) => Math.Abs(a - b) < 1e-6);
    }

    [Fact]
    public void CombineAreasAndFailures()
    {
        Texture2D photo = new Texture2D(512, 256), mask = new Texture2D(128, 128);
        Vector4 custom = new Vector4(0.1f, 0.2f, 0.6f, 0.9f);

        Assert.NotNull(UITextureEx.CombineTexture(photo, mask, eTextureCombineType.Cutdown));
        // With no area given, Cutdown covers the whole texture, 0 to 1 on both axes;
        // CustomTargetArea passes the given vector through unchanged.
        Assert.Equal(new Vector4(0, 0, 1, 1), Shared("combineTextureMaterial").GetVector("_UVArea"));
        UITextureEx.CombineTexture(photo, mask, eTextureCombineType.Cutdown, eTextureAdaptiveType.CustomTargetArea, custom);
        Assert.Equal(custom, Shared("combineTextureMaterial").GetVector("_UVArea"));
        Assert.Null(UITextureEx.CombineTexture(null, mask, eTextureCombineType.Cover));
        Assert.Null(UITextureEx.CombineTexture(photo, null, eTextureCombineType.Cover));
        Assert.Null(UITextureEx.CombineTexture(photo, mask, eTextureCombineType.Invalid));
    }

    [Fact]
    public void CopyRenderTextureIntoTexture2D()
    {
        RenderTexture before = new RenderTexture(4, 4, 0);
        RenderTexture.active = before;
        Texture2D target = new Texture2D(32, 32);

        Assert.Same(target, UITextureEx.CopyRT2Tex2D(new RenderTexture(32, 32, 0), target));
        // The copy puts back whichever render texture was active before it.
        Assert.Same(before, RenderTexture.active);
        Assert.Null(UITextureEx.CopyRT2Tex2D(null, target));
        Assert.Null(UITextureEx.CopyRT2Tex2D(before, null));
    }

    [Theory]
    [InlineData("Unlit/NGUI_TintColor", "_MainTex")]
    [InlineData("Unlit/CutSprite", "_MainTex _ConvertMatrix")]
    [InlineData("Unlit/NGUI_GaussianBlur", "_MainTex _DownSampleValue")]
    [InlineData("Unlit/CombineTexture", "_MainTex _UVArea _ParamTexture")]
    public void ShaderShipsUnderItsNameWithWhatTheCodeSets(string name, string uniforms)
    {
        // Single fails when no shader file, or more than one, begins with this name.
        string source = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), "*.shader")
            .Select(File.ReadAllText).Single(s => s.StartsWith("Shader \"" + name + "\""));

        foreach (string uniform in uniforms.Split(' '))
        {
            // The leading space and trailing semicolon match a declaration such as "float
            // _DownSampleValue;" and not a mere use of the name.
            Assert.Contains(" " + uniform + ";", source);
        }
    }
}
