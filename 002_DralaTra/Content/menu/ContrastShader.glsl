// ContrastShader (Selnetor-Active/DralaTra/Menus/SplashScreen.cs): the intro video's frames,
// drawn by SpriteBatch with their contrast raised by a quarter around mid grey.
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
	gl_FragColor = vec4(clamp((color.rgb - 0.5) * 1.25 + 0.5, 0.0, 1.0), color.a);
}
