Shader "Unlit/NGUI_GaussianBlur"
{
    Properties
    {
        _MainTex ("Texture", 2D) = "white" {}
        _DownSampleValue ("Spread in texels", Float) = 1
    }

    CGINCLUDE
    #include "UnityCG.cginc"

    sampler2D _MainTex;
    float4 _MainTex_TexelSize;
    float _DownSampleValue;

    // Five taps along step, with Gaussian weights.
    fixed4 blur (float2 uv, float2 step)
    {
        fixed4 col = tex2D(_MainTex, uv) * 0.4026;
        col += (tex2D(_MainTex, uv + step) + tex2D(_MainTex, uv - step)) * 0.2442;
        col += (tex2D(_MainTex, uv + step * 2) + tex2D(_MainTex, uv - step * 2)) * 0.0545;
        return col;
    }

    // Pass 0: four taps _DownSampleValue texels apart, averaged into the smaller target.
    fixed4 fragDownSample (v2f_img i) : SV_Target
    {
        float2 d = _MainTex_TexelSize.xy * _DownSampleValue;
        fixed4 col = tex2D(_MainTex, i.uv + d) + tex2D(_MainTex, i.uv - d);
        col += tex2D(_MainTex, i.uv + float2(d.x, -d.y)) + tex2D(_MainTex, i.uv + float2(-d.x, d.y));
        return col * 0.25;
    }

    fixed4 fragVertical (v2f_img i) : SV_Target
    {
        return blur(i.uv, float2(0, _MainTex_TexelSize.y * _DownSampleValue));
    }

    fixed4 fragHorizontal (v2f_img i) : SV_Target
    {
        return blur(i.uv, float2(_MainTex_TexelSize.x * _DownSampleValue, 0));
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
            #pragma fragment fragDownSample
            ENDCG
        }

        Pass
        {
            CGPROGRAM
            #pragma vertex vert_img
            #pragma fragment fragVertical
            ENDCG
        }

        Pass
        {
            CGPROGRAM
            #pragma vertex vert_img
            #pragma fragment fragHorizontal
            ENDCG
        }
    }
}
