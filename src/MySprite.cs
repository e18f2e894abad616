/*
 * Once Play is called, steps the renderer's own material offset through grid cells every term
 * seconds, counting cells left to right from the top row. setTableByGrid must follow Awake because
 * it scales that material.
 */
using UnityEngine;

// テクスチャを格子に分けたパターンアニメーション
public class MySprite : MonoBehaviour {
	int gridX=1;
	int gridY=1;
	int pattern=1;
	float term=1f;
	bool pingpong;
	bool playing;
	float count;
	Material cmpMat;

	void Awake() {
		cmpMat=GetComponent<Renderer>().material;
	}

	void Update() {
		if(!playing){
			return;
		}
		count+=Time.deltaTime;
		int step=(int)(count/term);
		// With pattern 4, ping-pong shows cells 0,1,2,3,2,1,0 and so on.
		int cell=pingpong ? (int)Mathf.PingPong(step,pattern-1) : step%pattern;
		cmpMat.mainTextureOffset=new Vector2((float)(cell%gridX)/gridX,1f-(float)(cell/gridX+1)/gridY);
	}

	public void setTableByGrid(int x,int y) {
		gridX=x;
		gridY=y;
		cmpMat.mainTextureScale=new Vector2(1f/x,1f/y);
	}

	public void setPattern(int num,float sec) {
		pattern=num;
		term=sec;
		pingpong=false;
	}

	public void setPatternPingpong(int num,float sec) {
		pattern=num;
		term=sec;
		pingpong=true;
	}

	public void Play() {
		playing=true;
		count=0f;
	}
}
