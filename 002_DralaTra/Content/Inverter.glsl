// Inverter (DralaTra/Map.cs): the mini map's room image with its colours inverted
// (drawn with BlendState.NonPremultiplied).
#ifdef GL_ES
precision mediump float;
precision mediump int;
#endif

uniform sampler2D ps_s0;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec4 color = texture2D(ps_s0, vTexCoord0.xy) * vFrontColor;
	gl_FragColor = vec4(1.0 - color.rgb, color.a);
}
