// dynamiteBar (Build/DralaTra/HUD.cs): the dynamite and mana recharge dials, filled up to lerp_value
// (0..1) in color_choice. The dial's art holds in red the charge at which each pixel lights.
// param lerp_value float
// param color_choice float4
#ifdef GL_ES
precision mediump float;
precision mediump int;
#endif

uniform vec4 ps_uniforms_vec4[2];
uniform sampler2D ps_s0;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;
#define lerp_value ps_uniforms_vec4[0].x
#define color_choice ps_uniforms_vec4[1]

void main()
{
	vec4 color = texture2D(ps_s0, vTexCoord0.xy);
	gl_FragColor = color_choice * vFrontColor * color.a * step(color.r, lerp_value);
}
