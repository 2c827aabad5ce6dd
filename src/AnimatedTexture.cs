using UnityEngine;

public class AnimatedTexture : MonoBehaviour {
	public int colCount = 4;
	public int rowCount = 4;

	public int rowNumber = 0;
	public int colNumber = 0;
	public int totalCells = 4;
	public int fps = 10;
	
	void Update() {
        SetSpriteAnimation(colCount, rowCount, rowNumber, colNumber, totalCells, fps);
	}
	
	/// <summary>
	/// Frame index wraps at totalCells; with fps 10 and 4 cells each cell shows for 0.1s and the
	/// loop lasts 0.4s.
	/// </summary>
	void SetSpriteAnimation(int colCount ,int rowCount ,int rowNumber ,int colNumber,int totalCells,int fps){
		int index  = (int)(Time.time * fps) % totalCells;
		float sizeX = 1.0f / colCount;
		float sizeY = 1.0f / rowCount;
		Vector2 size =  new Vector2(sizeX,sizeY);
		int u = index  % colCount;
		int v = index / colCount;
		float offsetX = (u+colNumber) * size.x;
		// UV v starts at the bottom, so rows are counted down from the top; row 0 of a 4x4 sheet
		// has offset y 0.75.
		float offsetY = (1.0f - size.y) - (v + rowNumber) * size.y;
		Vector2 offset = new Vector2(offsetX,offsetY);
		// Renderer.material makes a per-object material copy, so this object does not change
		// others sharing the material.
		Renderer rend = GetComponent<Renderer>();
 
		rend.material.SetTextureOffset ("_MainTex", offset);
		rend.material.SetTextureScale  ("_MainTex", size);		
	}
}
