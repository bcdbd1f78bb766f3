Shader "Unlit/CombineTexture"
{
    Properties
    {
        _MainTex ("Texture", 2D) = "white" {}
        _ParamTexture ("Cover or mask", 2D) = "black" {}
        _UVArea ("Area: lower-left xy, upper-right zw", Vector) = (0, 0, 1, 1)
    }

    CGINCLUDE
    #include "UnityCG.cginc"

    sampler2D _MainTex;
    sampler2D _ParamTexture;
    float4 _UVArea;

    // _ParamTexture stretched over _UVArea, times 1 inside the area and 0 outside.
    fixed4 param (float2 uv)
    {
        float2 local = (uv - _UVArea.xy) / (_UVArea.zw - _UVArea.xy);
        float inside = step(0, local.x) * step(0, local.y) * step(local.x, 1) * step(local.y, 1);
        return tex2D(_ParamTexture, local) * inside;
    }

    // Pass 0, cover: adds the texture over the area, like a glow.
    fixed4 fragCover (v2f_img i) : SV_Target
    {
        fixed4 col = tex2D(_MainTex, i.uv);
        fixed4 p = param(i.uv);
        col.rgb += p.rgb * p.a;
        return col;
    }

    // Pass 1, cut down: takes the texture's alpha out of the area, like a mask.
    fixed4 fragCutdown (v2f_img i) : SV_Target
    {
        fixed4 col = tex2D(_MainTex, i.uv);
        col.a *= 1 - param(i.uv).a;
        return col;
    }
    ENDCG

    SubShader
    {
        Cull Off
        ZWrite Off
        ZTest Always

        Pass
        {
            CGPROGRAM
            #pragma vertex vert_img
            #pragma fragment fragCover
            ENDCG
        }

        Pass
        {
            CGPROGRAM
            #pragma vertex vert_img
            #pragma fragment fragCutdown
            ENDCG
        }
    }
}
