Shader "Unlit/CutSprite"
{
    Properties
    {
        _MainTex ("Atlas", 2D) = "white" {}
    }

    SubShader
    {
        Cull Off
        ZWrite Off
        ZTest Always

        Pass
        {
            CGPROGRAM
            #pragma vertex vert_img
            #pragma fragment frag
            #include "UnityCG.cginc"

            sampler2D _MainTex;
            float4x4 _ConvertMatrix;

            // (u, v, 0, 1) times the matrix: (0, 0) samples the rect's corner, (1, 1) its far corner.
            fixed4 frag (v2f_img i) : SV_Target
            {
                float4 uv = mul(float4(i.uv, 0, 1), _ConvertMatrix);
                return tex2D(_MainTex, uv.xy);
            }
            ENDCG
        }
    }
}
