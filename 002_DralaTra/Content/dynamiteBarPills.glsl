// dynamiteBarPills (Build/DralaTra/HUD.cs): the pills of the dynamite and mana meters, lit up to
// lerp_value (pills held / 51) in color_choice. The meter's art holds in red each pill's number / 51.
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
	float pill = floor(color.r * 51.0 + 0.5);
	gl_FragColor = color_choice * vFrontColor * color.a * step(pill, floor(lerp_value * 51.0 + 0.5));
}
