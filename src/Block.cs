/*
 * Each Block is one cell in a grid of stacked blocks, and what it does depends on its type, which
 * Start reads from the GameObject name. Touching a block starts a fading wobble and moves the
 * cursor. Tap hands the tap to a handler for the block's type, which burns soil, sets off bombs or
 * takes items that set Game's fire power. A fire runs a timer in Update that spreads flames to the
 * four neighbours at SPREAD_TIME and calls Crash at CollapseTime. Crash clears the cell in
 * Game.stage, calls Game.Generate for the column and starts a one-second countdown to Destroy.
 * Survivors that touch the Floor object escape, and survivors crashed before that end the game and
 * become corpses.
 */
using UnityEngine;

public class Block : MonoBehaviour {
	/// <summary>
	/// COLLAPSE_TIME is how long a power-2 fire burns before the block collapses; each power level
	/// below 2 takes SPREAD_TIME off it (see Fire).
	/// </summary>
	private const float COLLAPSE_TIME = 1.5f;
	private const float SPREAD_TIME = 0.25f;
	public const short TYPE_SOIL = 0;
	public const short TYPE_BOMB = 1;
	public const short TYPE_WALL = 2;
	public const short TYPE_SURVIVOR = 3;
	public const short TYPE_ITEM_D2 = 4;
	public const short TYPE_ITEM_D1 = 5;
	public const short TYPE_CORPSE = 6;
	public const short TYPE_DUMMY = 7;
	public const short TYPE_MAX = 8;
	public const short MODE_DEFAULT = 0;
	public const short MODE_DESTROY = 1;
	private const float TIME_TO_DESTROY = 1f;


	/// <summary>
	/// WasSpread makes sure flames pass to the neighbours at most once per fire.
	/// </summary>
	private bool WasSpread = false;
	private int spreadPower=0;
	private float CollapseTime;
	/// <summary>
	/// For these three timers, -1 means idle and any value of zero or more means the timer is
	/// running.
	/// </summary>
	private float fireCount = -1f;
	private float destroyCount = -1f;
	private float countVib = -1f;

	private ParticleSystem objFire = null;
	public bool IsActive=false;
	public bool IsEscape=false;
	public GameObject particleCrash;
	MySprite spriteScript;
	private GameObject childMesh;

	// 公開メンバ変数
	public short type;
	/// <summary>
	/// Fire and Crash do nothing once mode has left MODE_DEFAULT, which Crash and Change both do.
	/// </summary>
	public short mode;
	public bool WasGreetinged=false;

	private float sizeX;

	// Use this for initialization
	void Start () {
		// A name not in this list leaves type as it already was, for example as set by Change.
		switch(name){
		case "Soil":type=TYPE_SOIL;break;
		case "Bomb":type=TYPE_BOMB;break;
		case "Wall":type=TYPE_WALL;break;
		case "Survivor":type=TYPE_SURVIVOR;break;
		case "ItemDown2":type=TYPE_ITEM_D2;break;
		case "ItemDown1":type=TYPE_ITEM_D1;break;
		case "Corpse":type=TYPE_CORPSE;break;
		case "Dummy":type=TYPE_DUMMY;break;
		}
		mode=MODE_DEFAULT;

		sizeX=transform.localScale.x;
		
		if(type==TYPE_SURVIVOR){
			spriteScript=transform.GetChild(0).gameObject.GetComponent<MySprite>();
			spriteScript.setTableByGrid(4,1);
			spriteScript.setPatternPingpong(3,Random.Range(0.5f,1.0f));
			spriteScript.Play();
		}

		// If the block has a child, the wobble scales that child instead of the block itself.
		if(1<=transform.childCount){
			childMesh=transform.GetChild(0).gameObject;
		}
	}

	// Update is called once per frame
	void Update () {
		// While the block is being destroyed, each frame sets Game.mode to 1 and returns, so fire,
		// greeting and touch handling all stop for the final second.
		if(0f<=destroyCount){
			destroyCount+=Time.deltaTime;
			if(TIME_TO_DESTROY<=destroyCount){
				Object.Destroy(gameObject);
			}

			Game.mode=1;
			return;
		}

		// The wobble amplitude is 0.1 times countVib, which falls from 1 to 0 over a second while
		// oscillating at 30 rad/s; at countVib 0.5 the scale swings by up to ±0.05. At the end the
		// scale is reset exactly.
		if(0f<=countVib){
			if(childMesh!=null){
				childMesh.transform.localScale=new Vector3(1f+0.1f*Mathf.Sin(countVib*30)*countVib,1f+0.1f*Mathf.Sin(countVib*30)*countVib,transform.localScale.z);
				countVib-=Time.deltaTime;
				if(countVib<0f){
					countVib=-1f;
					childMesh.transform.localScale=new Vector3(1f,1f,transform.localScale.z);
				}
			}
			else{
				transform.localScale=new Vector3(sizeX+0.1f*Mathf.Sin(countVib*30)*countVib,transform.localScale.y,transform.localScale.z);
				countVib-=Time.deltaTime;
				if(countVib<0f){
					countVib=-1f;
					transform.localScale=new Vector3(sizeX,transform.localScale.y,transform.localScale.z);
				}
			}
		}

		// A burning block returns here, so greetings and touches are skipped until it collapses.
		if(0f<=fireCount){
			fireCount+=Time.deltaTime;
			if(WasSpread==false && SPREAD_TIME<=fireCount){
				FireSpred();
			}
			if(CollapseTime<=fireCount){
				Crash();
			}

			return;
		}

		if(type==TYPE_SURVIVOR){
			if(WasGreetinged==false) {
				// The greeting plays only once, the first time the block is at or below height 8.
				if(transform.position.y<=8f) {
					Sound.Play(Game.SE.HELP,Random.Range(0.75f,1.25f));
					WasGreetinged=true;
				}
			}
		}

		else if(type==TYPE_ITEM_D1 || type==TYPE_ITEM_D2){
			if(WasGreetinged==false) {
				if(transform.position.y<=8f) {
					GameObject obj=Instantiate(Game.PtItemAppear,transform.position,Quaternion.identity) as GameObject;
					obj.transform.parent=transform;
					// Type minus TYPE_ITEM_D2 is 0 for D2 and 1 for D1, so D1 plays the SE entry
					// right after ITEM_DOWN_2.
					Sound.Play(Game.SE.ITEM_DOWN_2+type-TYPE_ITEM_D2);
					WasGreetinged=true;
				}
			}
		}

		// Touches are handled only when no dialog is open, the scene is GAMING and the touch lock
		// has run out.
		if(MUI.IsDialog) {
			return;
		}
		if(Game.scene!=Game.SCENE.GAMING || 0f<Game.touchLock){
			return;
		}
		
		if(MyTouch.selectedGameObject==gameObject){
			if(Game.mode==0) {
				// A cursor is spawned only when the selection moves to a different block; the log
				// records whether Game.IsSafety treats this cell as safe at the current fire
				// power.
				if(gameObject!=Game.befCursor) {
					GameObject obj=Instantiate(Game.PfCursor) as GameObject;
					Vector3 pos=new Vector3(transform.position.x,transform.position.y,-0.5f);
					obj.transform.position=pos;
					Game.befCursor=gameObject;

					Sound.Play(Sound.SE.CURSOR);
					Game.Vector2I ipos=GetPosition();
					if(Game.IsSafety(ipos.x,ipos.y,Game.firePower)){
						Dbg.AddLog("Here","Safe");
					}else{
						Dbg.AddLog("Here","Danger");
					}
				}
			}
			else {
				if(gameObject!=Game.befCursor) {
					Sound.Play(Sound.SE.BEEP);
					Game.befCursor=gameObject;
				}
			}
			
			// Clearing the selection means one touch is handled once, and each touch restarts the
			// wobble.
			MyTouch.selectedGameObject=null;
			
			countVib=1f;
		}
	}

	void OnCollisionEnter(Collision collision) {
		if(collision.contacts!=null) {
			// The landing sound plays only for a first contact point at or below height 8.
			if(collision.contacts[0].point.y<=8f) {
				Sound.Play(Game.SE.STACK,Random.Range(0.75f,1.25f));
			}
		}


		if(type!=TYPE_SURVIVOR)return;
		if(collision.gameObject.name!="Floor")return;
		Escape();
	}

	public void Tap(){
		if(type==TYPE_SOIL){
			TapSoil();
		}
		else if(type==TYPE_BOMB){
			TapBomb();
		}
		else if(type==TYPE_WALL){
			TapWall();
		}
		else if(type==TYPE_SURVIVOR){
			TapSurvivor();
		}
		else if(type==TYPE_ITEM_D2){
			// With base 3, the D2 item sets fire power to 2 and the D1 item sets it to 1.
			TapItem(-1);
		}
		else if(type==TYPE_ITEM_D1){
			TapItem(-2);
		}
		else if(type==TYPE_CORPSE){
		}
		else if(type==TYPE_DUMMY){
		}
	}

	private void TapSoil(){
		Game.WasPowerChangeUsed=true;
		// Soil burns at one less than the current fire power.
		Fire(Game.firePower-1);
		Sound.Play(Game.SE.BURN);
		Instantiate(Game.PtTapSoil,transform.position+new Vector3(0f,0f,-0.5f),Quaternion.AngleAxis(-90f,Vector3.right));
			Game.ComboStart();
	}

	private void TapBomb(){
		Crash();
		Game.ComboStart();
		IsActive=true;
	}

	private void TapWall(){
		Sound.Play(Game.SE.BEEP_WALL);
	}

	private void TapSurvivor(){
		Sound.Play(Game.SE.BEEP_HOST);
	}

	private void TapItem(int adj){
		Crash();
		Game.SetFirePower(3+adj);
		Game.WasPowerChangeUsed=false;
		switch(type){
		case TYPE_ITEM_D2:Sound.Play(Game.SE.ITEM_DOWN_2);break;
		case TYPE_ITEM_D1:Sound.Play(Game.SE.ITEM_DOWN_1);break;
		}

		// PtTapEffect is indexed by the type value, so 4 or 5 here.
		GameObject obj=Instantiate(Game.PtTapEffect[type]) as GameObject;
		obj.transform.position=transform.position+new Vector3(0f,0f,-1f);
		Game.ComboStart();

	}

	public void Fire(int power){
		if(mode!=MODE_DEFAULT)return;
		// A block that is already burning keeps its first fire and power.
		if(0f<=fireCount)return;


		GameObject obj=Instantiate(Game.PtIgniteFire,transform.position,Quaternion.AngleAxis(-90f,Vector3.right)) as GameObject;
		objFire=obj.GetComponent<ParticleSystem>();

		fireCount=0f;
		spreadPower=power;
		// Power 2 gives 1.5 s, power 1 gives 1.25 s and power 0 gives 1.0 s. A power-2 fire lights
		// its neighbours at 0.25 s with power 1, and they collapse at 0.25+1.25=1.5 s. Their
		// power-0 neighbours are lit at 0.5 s and collapse at 0.5+1.0=1.5 s, so the whole chain
		// falls together.
		CollapseTime=COLLAPSE_TIME-(2-power)*SPREAD_TIME;
		IsActive=true;
	}

	public void Crash(){
		if(mode!=MODE_DEFAULT)return;
		// Mode is set before any side effect, so a bomb blast that reaches back to this block
		// returns at once.
		mode=MODE_DESTROY;
		if(objFire!=null){
			// Stopping emission lets the fire particles already alive finish on their own.
			objFire.loop=false;
			objFire.enableEmission=false;
		}

		switch(type){
			case TYPE_BOMB:
				BombBlast();
				GameObject objhid=transform.FindChild("BombShine").gameObject;
				
				Object.Destroy(objhid);
				break;
			case TYPE_SURVIVOR:
				if(IsEscape==false){
					Sound.Play(Game.SE.DEATH_CRY);
					Game.ToGameOver();
				}
				break;
			case TYPE_SOIL:
				Sound.Play(Game.SE.COLLAPSE);break;
			case TYPE_ITEM_D2:
			case TYPE_ITEM_D1:
			case TYPE_CORPSE:
			case TYPE_DUMMY:
				break;
		}

		// A survivor or corpse that has not escaped is swapped for a new corpse and returns before
		// the grid is cleared, so its cell stays filled.
		if(type==TYPE_SURVIVOR || type==TYPE_CORPSE){
			if(IsEscape==false){
				Change(TYPE_CORPSE);
				return;
			}
		}

		Game.Vector2I pos=GetPosition();
		// -1 marks the cell empty. Generate gets the column turned back into x: column 5 becomes
		// 0.5.
		Game.stage[pos.x,pos.y]=-1;
		Game.Generate(pos.x-4.5f);
	
		GameObject obj=Instantiate(particleCrash) as GameObject;
		obj.transform.position=transform.position;
		// The mesh is hidden at once, and Update removes the object after TIME_TO_DESTROY.
		transform.FindChild("Mesh").GetComponent<Renderer>().enabled=false;

		destroyCount=0f;

	}

	/// <summary>
	/// GetPosition steps downward from block to block by raycasting, counting the blocks until it
	/// reaches Floor, a ray that hits nothing, or 10 steps. Two blocks above the floor give row 2.
	/// The column is (int)(x+5), so x -4.5 gives 0 and x 4.5 gives 9.
	/// </summary>
	private Game.Vector2I GetPosition(){
		RaycastHit hit;
		Vector3 org=transform.position;
		Vector3 bef=transform.position;
		int count=0;
		while(true){
			if(Physics.Raycast(org,Vector3.down,out hit,10f)==false){
				break;
			}
			if(hit.transform.gameObject.name=="Floor"){
				break;
			}
			org=hit.transform.gameObject.transform.position;
			count++;
			if(10<=count){
				break;
			}
		}
		return new Game.Vector2I((int)(bef.x+5f),count);
	}

	

	/// <summary>
	/// Change replaces this block with a new object of chgType at the same position. The new object
	/// is named from blockName so its Start works out its type, and a corpse's type is also set
	/// directly.
	/// </summary>
	public void Change(short chgType){
		GameObject obj;

		if(chgType==TYPE_SOIL || chgType==TYPE_WALL){
			// Soil and wall use a variant for the current stage; stage 3 adds the suffix "_03".
			obj=Instantiate(Resources.Load("PreFab/Block/"+Game.blockName[chgType]+"/"+Game.blockName[chgType]+"_0"+Game.nowStage.ToString("0"))) as GameObject;
		}
		else if(chgType==TYPE_CORPSE){
			obj=Instantiate(Game.PfCorpse) as GameObject;
		}
		else {
			obj=Instantiate(Resources.Load("PreFab/Block/"+Game.blockName[chgType])) as GameObject;
		}
		obj.transform.position=transform.position;
		obj.name=Game.blockName[chgType];
		if(obj.name=="Corpse"){
			Block script=obj.GetComponent<Block>();
			script.type=TYPE_CORPSE;
		}

		if(chgType==TYPE_ITEM_D1 || chgType==TYPE_ITEM_D2) {
			GameObject obj2=Instantiate(Game.PtItemAppear) as GameObject;
			obj2.transform.position=transform.position+new Vector3(0f,0f,-1f);
		}
		


		// This block is marked destroyed so Fire and Crash ignore it until Destroy takes effect.
		mode=MODE_DESTROY;
		Object.Destroy(gameObject);
	}

	private void Escape(){
		if(IsEscape)return;
		if(Game.scene==Game.SCENE.GAMEOVER) {
			return;
		}
		// IsEscape is set before Crash, so Crash skips the death cry and the corpse and clears the
		// cell normally.
		IsEscape=true;
		Game.EscapeDisp(1);

		Game.ComboAdd(transform.position);

		Crash();
		Sound.Play(Game.SE.ESCAPE,Random.Range(0.8f,1.2f));
		

		GameObject obj=Instantiate(Game.PfEscaper) as GameObject;
		obj.transform.position=new Vector3(transform.position.x,0.5f,0f);
	}
	
	/// <summary>
	/// FireSpred casts one-unit rays in four directions. With spreadPower zero it returns without
	/// setting WasSpread, so Update calls it every frame until collapse.
	/// </summary>
	private void FireSpred(){
		if(spreadPower<=0)return;
		RaycastHit hit;
		Vector3 org=transform.position;
		if(Physics.Raycast(org,Vector3.left,out hit,1f)){
			org=hit.transform.gameObject.transform.position;
			FireCommand(hit);
		}

		org=transform.position;
		if(Physics.Raycast(org,Vector3.right,out hit,1f)){
			org=hit.transform.gameObject.transform.position;
			FireCommand(hit);
		}

		org=transform.position;
		if(Physics.Raycast(org,Vector3.up,out hit,1f)){
			org=hit.transform.gameObject.transform.position;
			FireCommand(hit);
		}

		org=transform.position;
		if(Physics.Raycast(org,Vector3.down,out hit,1f)){
			org=hit.transform.gameObject.transform.position;
			FireCommand(hit);
		}

		WasSpread=true;
	}

	private void FireCommand(RaycastHit hit){
		Block script=null;
		// Walls, dummies and the floor never catch fire.
		if(hit.transform.name=="Wall" || hit.transform.name=="Dummy" || hit.transform.name=="Floor"){
			return;
		}
		script=hit.transform.gameObject.GetComponent<Block>();
		// Each neighbour gets one less power, and Fire ignores neighbours that are already burning
		// or destroyed.
		script.Fire(spreadPower-1);
	}
	
	/// <summary>
	/// BombBlast scans left and then right along the row, moving the ray origin to each block it
	/// hits and crashing that block. It stops at Wall, at Floor or when a ray hits nothing. Dummies
	/// are crashed here, unlike with fire, and any bomb reached sets off its own blast.
	/// </summary>
	private void BombBlast(){
		RaycastHit hit;
		Vector3 org=transform.position;
		
		Sound.Play(Game.SE.BOMB);

		while(true){
			if(Physics.Raycast(org,Vector3.left,out hit,10f)==false){
				break;
			}
			org=hit.transform.gameObject.transform.position;
			if(BlastCommand(hit)){
				break;
			}
		}

		org=transform.position;
		while(true){
			if(Physics.Raycast(org,Vector3.right,out hit,10f)==false){
				break;
			}
			org=hit.transform.gameObject.transform.position;
			if(BlastCommand(hit)){
				break;
			}
		}
	}

	private bool BlastCommand(RaycastHit hit){
		Block script=null;
		if(hit.transform.name=="Wall" || hit.transform.name=="Floor"){
			// Returning true ends the scan in this direction.
			return true;
		}
		script=hit.transform.gameObject.GetComponent<Block>();
		script.Crash();

		return false;
	}

}
