/*
 * Moves alpha toward 1 through MathS.Lerp until it passes 0.95, then back toward 0, and draws the
 * texture at pos with that alpha on each Draw call.
 */
using UnityEngine;

public class RectHighlight {
	public Rect pos;
	public float alpha;
	public bool peaked;
	
	public RectHighlight(Rect r) {
		pos =	new Rect(r);
		alpha =	0;
		peaked =false;
	}
	
	public RectHighlight(float x, float y, float w, float h) {
		pos =	new Rect(x,y,w,h);
		alpha =	0;
	}
	
	public void Draw(Texture2D tex) {
		alpha =		MathS.Lerp(alpha, peaked ? 0f : 1f, Time.deltaTime *5f);
		
		if (!peaked && alpha > 0.95f) peaked = true;
			
		GUI.color =	new Color(1,1,1, alpha);
		GUI.DrawTexture(pos, tex);
		GUI.color =	Menu.c_white_100;
	}
}
