/*
 * Builds an atlas, then a panel holding a sprite widget and a texture widget, and runs each
 * UISpriteEx and UITextureEx job once, printing what it leaves behind. After that it walks a
 * curve, takes and returns a vertex buffer, and sweeps the pools. Both widgets are filled in while
 * their objects are inactive and woken together afterwards, so their Awake and Start already see
 * the atlas, sprite name and texture. Each numbered printout matches a case that the tests check.
 */
using System;
using Common;
using NGUIBoost;
using UnityEngine;

/// <summary>
/// The engine's part: builds a panel with a sprite and a texture, lets them wake and start, then
/// calls each job once, as a game screen would.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Texture2D atlasTexture = new Texture2D(256, 256);
        UIAtlas atlas = new GameObject("atlas").AddComponent<UIAtlas>();
        atlas.spriteMaterial = new Material(new Shader { name = "Unlit/Transparent Colored" }) { mainTexture = atlasTexture };
        // On the 256x256 atlas, NGUIMath.ConvertToTexCoords turns this rect into x 64/256 = 0.25
        // and y 1 − (0 + 32)/256 = 0.875, each 0.125 wide; the Widgets tests expect these values
        // in the cut matrix.
        atlas.spriteList.Add(new UISpriteData { name = "icon", x = 64, y = 0, width = 32, height = 32 });
        atlas.spriteList.Add(new UISpriteData { name = "frame", x = 0, y = 32, width = 64, height = 64 });

        GameObject panel = new GameObject("panel");
        panel.AddComponent<UIPanel>();
        GameObject spriteObject = NGUITools.AddChild(panel);
        spriteObject.AddComponent<BoxCollider>();
        // The collider was added while the object was active, so it woke at once. Turning the
        // object off here makes the sprite added next wait for its atlas and sprite name before
        // Awake and Start.
        spriteObject.SetActive(false);
        UISpriteEx sprite = spriteObject.AddComponent<UISpriteEx>();
        sprite.atlas = atlas;
        sprite.spriteName = "icon";
        GameObject textureObject = NGUITools.AddChild(panel);
        textureObject.SetActive(false);
        UITextureEx texture = textureObject.AddComponent<UITextureEx>();
        Texture2D photo = new Texture2D(512, 256) { name = "photo" };
        texture.mainTexture = photo;
        // Both objects wake here, and in each the sprite's or texture's Awake runs before its
        // Start.
        spriteObject.SetActive(true);
        textureObject.SetActive(true);

        sprite.SetGray();
        Console.WriteLine("1 sprite grey: " + sprite.material.shader.name);
        sprite.TintColor(new Color(1, 0.5f, 0, 1));
        sprite.SetNormal();
        // SetNormal puts the atlas's own material back, even after a tint, so this prints True.
        Console.WriteLine("1 sprite tinted, then normal: " + (sprite.material == atlas.spriteMaterial));

        sprite.SetEnabled(false);
        Console.WriteLine("2 disabled: collider " + spriteObject.GetComponent<BoxCollider>().enabled + ", " + sprite.material.shader.name);
        sprite.SetEnabled(true);
        texture.SetVisible(false);
        // SetVisible(false) shows up as a zero localScale, printed as (0.00, 0.00, 0.00).
        Console.WriteLine("2 enabled: collider " + spriteObject.GetComponent<BoxCollider>().enabled + "; texture hidden at scale " + textureObject.transform.localScale);
        texture.SetVisible(true);

        Texture cut = sprite.Convert2Texture();
        // The tests expect a RenderTexture at the sprite's pixel size, 32x32.
        Console.WriteLine("3 sprite cut to " + cut.name + ", " + cut.width + "x" + cut.height);

        texture.TintColor(new Color(0, 1, 0, 1));
        Console.WriteLine("4 texture grey: " + texture.IsGray + ", " + texture.material.shader.name);
        texture.SetNormal();
        Console.WriteLine("4 texture normal: " + texture.IsGray + ", " + texture.mainTexture.name);

        texture.SetBlur();
        Console.WriteLine("5 blurred into " + texture.mainTexture.width + "x" + texture.mainTexture.height + " render texture: " + (texture.mainTexture is RenderTexture));
        texture.SetNormal();
        Console.WriteLine("5 blur off: " + texture.mainTexture.name);

        // With NativeSize only the area's offset, 0.1 and 0.2, is used. The far corner comes from
        // the badge's size over the photo's: 0.1 + 128/512 = 0.35 and 0.2 + 128/256 = 0.7. The
        // zeros given here are therefore ignored, and the result keeps the photo's 512x256 size.
        Texture combined = UITextureEx.CombineTexture(photo, new Texture2D(128, 128), eTextureCombineType.Cover, eTextureAdaptiveType.NativeSize, new Vector4(0.1f, 0.2f, 0, 0));
        Console.WriteLine("6 combined: " + combined.name + ", " + combined.width + "x" + combined.height);

        // The cast holds because Convert2Texture returns a RenderTexture; CopyRT2Tex2D fills the
        // given Texture2D and returns it.
        Texture2D copy = UITextureEx.CopyRT2Tex2D((RenderTexture)cut, new Texture2D(32, 32));
        Console.WriteLine("7 render texture copied into a " + copy.width + "x" + copy.height + " Texture2D");

        LocalAxisCurve curve = new LocalAxisCurve(1f, new Vector3(0, 0, 0), new Vector3(10, 0, 10), 30);
        // Steps of 0.25 on a one-second curve print three points, at 0.25, 0.5 and 0.75; the step
        // that reaches 1 returns null and ends the loop.
        for (Vector3? position = curve.UpdateCurvePosByDeltaTime(0.25f); position != null; position = curve.UpdateCurvePosByDeltaTime(0.25f))
        {
            Console.WriteLine("8 curve at " + position.Value);
        }
        Console.WriteLine("8 curve end: " + curve.UpdateCurvePosByNormalizedTime(1).Value);
        curve.Clear();

        VertexBufferCache<Vector3> geometry = new VertexBufferCache<Vector3>();
        Vector3[] vertices = geometry.Request(9);
        geometry.Release(vertices, 9);
        // The length printed is 16, the next power of two above 9. A second VertexBufferCache
        // hands back this same array, because the caches share what is given back.
        Console.WriteLine("9 " + vertices.Length + " vertices taken and given back; taken again: " + (new VertexBufferCache<Vector3>().Request(9) == vertices));

        SimplePoolSweeper.Register(() => Console.WriteLine("10 pool swept"));
        SimplePoolSweeper.Sweep();
    }
}
