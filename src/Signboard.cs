/*
 * Plays a timeline on a world-space board. Callers add timed commands, then Init places the board
 * and starts the clock at zero. Each Update advances the clock, applies at most one LOOP jump,
 * then runs every command whose time has come. Fade, zoom, move and rotate are eased with
 * SmoothStep from values captured when each command starts. The tail is placed last, after the
 * board has moved, and BattiReset empties the batch and stops the clock.
 */
using UnityEngine;
using System.Collections.Generic;

// 画面内に置く看板：時刻つきの命令（バッチ）を順に実行する
public class Signboard : MonoBehaviour {
	enum CMD {
		FADE_IN,
		ZOOM,
		MOVE,
		ROTATE,
		SOUND,
		TAIL,
		LABEL,
		LOOP,
		PERIOD,
	}
	class Command {
		public CMD cmd;
		public float time;
		public float term;
		public Vector3 vec;
		public Vector3 from;
		public Color colA;
		public Color colB;
		public float width;
		public string label;
		public int count;
		public Sound.SE se;
		public bool started;
		public bool done;
	}

	List<Command> batch=new List<Command>();
	/// <summary>
	/// Negative means stopped; Update does nothing until Init sets it to 0.
	/// </summary>
	float count=-1f;
	/// <summary>
	/// Zoom targets are multiples of this base scale, which Init and the SetScaleFit methods
	/// capture.
	/// </summary>
	Vector3 fitScale=Vector3.one;
	Renderer cmpRen;
	Transform traTail;
	GameObject objTailTarget;
	Command cmdTail;
	float rateTail;

	void Awake() {
		cmpRen=GetComponent<Renderer>();
		traTail=transform.FindChild("Tail");
	}

	void Update() {
		if(count<0f){
			return;
		}
		count+=Time.deltaTime;

		foreach(Command c in batch){
			// A loop fires while its count isn't 0. The default of -1 only moves further from 0,
			// so it repeats forever, and a count of 2 repeats twice. It needs a LABEL with the
			// same name, or lbl is null.
			if(c.cmd==CMD.LOOP && c.time<=count && c.count!=0){
				Command lbl=batch.Find(l => l.cmd==CMD.LABEL && l.label==c.label);
				// The overshoot is kept: with a label at 1 and a loop at 3, a clock at 3.1 becomes
				// 1.1. Commands from the label on are then rerun and recapture their start values.
				count=lbl.time+(count-c.time);
				c.count--;
				foreach(Command r in batch){
					if(lbl.time<=r.time && r!=c){
						r.started=r.done=false;
					}
				}
				break;
			}
		}

		foreach(Command c in batch){
			if(c.done || count<c.time){
				continue;
			}
			// A term of 0 or less applies at full rate on the first frame.
			float rate=c.term<=0f ? 1f : Mathf.SmoothStep(0f,1f,(count-c.time)/c.term);
			if(!c.started){
				c.started=true;
				Begin(c);
			}
			switch(c.cmd){
			case CMD.FADE_IN:
				Color col=cmpRen.material.color;
				cmpRen.material.color=new Color(col.r,col.g,col.b,rate);
				break;
			case CMD.ZOOM:
				// AddZoom with 2 aims at twice the fitted x and y, with z unchanged.
				transform.localScale=Vector3.Lerp(c.from,Vector3.Scale(fitScale,c.vec),rate);
				break;
			case CMD.MOVE:
				transform.position=Vector3.Lerp(c.from,c.vec,rate);
				break;
			case CMD.ROTATE:
				transform.localEulerAngles=Vector3.Lerp(c.from,c.vec,rate);
				break;
			case CMD.TAIL:
				cmdTail=c;
				rateTail=rate;
				break;
			}
			c.done=(c.time+c.term<=count);
		}
		// 尻尾は看板が動いた後に、目標へ向け直す
		if(cmdTail!=null){
			Tail(cmdTail,rateTail);
		}
	}

	void Begin(Command c) {
		switch(c.cmd){
		case CMD.ZOOM:
			c.from=transform.localScale;
			break;
		case CMD.MOVE:
			c.from=transform.position;
			break;
		case CMD.ROTATE:
			c.from=transform.localEulerAngles;
			break;
		case CMD.SOUND:
			Sound.Play(c.se);
			break;
		}
	}

	// 尻尾：看板から目標へ伸ばす
	void Tail(Command c,float rate) {
		if(traTail==null){
			return;
		}
		// An object set with SetTailObject overrides the command's point, which AddTailMove stores
		// as given, with no viewport conversion.
		Vector3 target=objTailTarget!=null ? objTailTarget.transform.position : c.vec;
		Vector3 end=Vector3.Lerp(transform.position,target,rate);
		Vector3 dir=end-transform.position;
		traTail.position=(transform.position+end)/2f;
		// The tail quad sits midway between the board and the end point, with its local y turned
		// toward the end point. Dividing by the board's lossyScale keeps its world size at width
		// by distance, however the board is scaled.
		traTail.rotation=Quaternion.AngleAxis(Mathf.Atan2(dir.y,dir.x)*Mathf.Rad2Deg-90f,Vector3.forward);
		Vector3 scl=transform.lossyScale;
		traTail.localScale=new Vector3(c.width/scl.x,dir.magnitude/scl.y,1f);
		traTail.GetComponent<Renderer>().material.color=Color.Lerp(c.colA,c.colB,rate);
	}

	Command Add(CMD cmd,float t,float term) {
		Command c=new Command();
		c.cmd=cmd;
		c.time=t;
		c.term=term;
		batch.Add(c);
		return c;
	}

	public void BattiReset() {
		batch.Clear();
		cmdTail=null;
		objTailTarget=null;
		count=-1f;
	}

	public void SetMaterial(string path) {
		cmpRen.material=Resources.Load(path) as Material;
	}
	public void SetMaterial(Material mat) {
		cmpRen.material=mat;
	}

	public void Init(Vector3 v) {
		transform.position=Camera.main.ViewportToWorldPoint(v);
		fitScale=transform.localScale;
		count=0f;
	}

	public void SetScaleFitX(float r) {
		float w=MUI.GetFitRateX(r);
		// Keeps the aspect ratio: scale (2, 1, 1) with w of 4 becomes (4, 2, 1).
		transform.localScale=new Vector3(w,w*transform.localScale.y/transform.localScale.x,transform.localScale.z);
		fitScale=transform.localScale;
	}
	public void SetScaleFitY(float r) {
		float h=MUI.GetFitRateY(r);
		transform.localScale=new Vector3(h*transform.localScale.x/transform.localScale.y,h,transform.localScale.z);
		fitScale=transform.localScale;
	}

	public void AddFadeIn(float t,float term) {
		Add(CMD.FADE_IN,t,term);
	}
	public void AddZoom(float t,float term,Vector3 scl) {
		Add(CMD.ZOOM,t,term).vec=scl;
	}
	public void AddZoom(float t,float term,float scl) {
		AddZoom(t,term,new Vector3(scl,scl,1f));
	}
	public void AddMove(float t,float term,Vector3 pos) {
		// The viewport point is turned into a world point when the command is added, so later
		// camera moves don't shift the target.
		Add(CMD.MOVE,t,term).vec=Camera.main.ViewportToWorldPoint(pos);
	}
	public void AddRotate(float t,float term,Vector3 ang) {
		Add(CMD.ROTATE,t,term).vec=ang;
	}
	public void AddSound(float t,Sound.SE se) {
		Add(CMD.SOUND,t,0f).se=se;
	}
	public void AddTailMove(float t,float term,Vector3 pos,float width,Color colA,Color colB) {
		Command c=Add(CMD.TAIL,t,term);
		c.vec=pos;
		c.width=width;
		c.colA=colA;
		c.colB=colB;
	}
	public void SetTailObject(GameObject obj) {
		objTailTarget=obj;
	}
	public void AddLabel(float t,string nam) {
		Add(CMD.LABEL,t,0f).label=nam;
	}
	public void AddLoop(float t,string nam) {
		AddLoop(t,nam,-1);
	}
	public void AddLoop(float t,string nam,int cnt) {
		Command c=Add(CMD.LOOP,t,0f);
		c.label=nam;
		c.count=cnt;
	}
	public void AddPeriod(float t) {
		Add(CMD.PERIOD,t,0f);
	}
}
