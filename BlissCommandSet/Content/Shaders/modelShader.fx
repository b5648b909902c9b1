// The model effect that Graphics.Create loads: vertex colours lit by the ambient colour and by up
// to eight directional lights, with the parameters Light.passToShader sets.

float4x4 xWorld;
float4x4 xView;
float4x4 xProjection;

float3 xAmbientLightColor;
int xLightCount;
float3 xLightPosition[8];
float3 xLightDirection[8];
float3 xLightColor[8];
float3 xLightSpecularColor[8];

struct VertexToPixel
{
    float4 Position : POSITION0;
    float4 Color : COLOR0;
};

VertexToPixel ModelVS(float4 position : POSITION0, float3 normal : NORMAL0, float4 color : COLOR0)
{
    VertexToPixel output;
    output.Position = mul(mul(mul(position, xWorld), xView), xProjection);

    float3 worldNormal = normalize(mul(normal, (float3x3)xWorld));
    float3 light = xAmbientLightColor;
    for (int i = 0; i < xLightCount; i++)
    {
        light += xLightColor[i] * saturate(dot(worldNormal, -xLightDirection[i]));
    }

    output.Color = float4(color.rgb * light, color.a);
    return output;
}

float4 ModelPS(VertexToPixel input) : COLOR0
{
    return input.Color;
}

technique Model
{
    pass Pass0
    {
        VertexShader = compile vs_3_0 ModelVS();
        PixelShader = compile ps_3_0 ModelPS();
    }
}
