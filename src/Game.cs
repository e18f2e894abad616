/*
 * Runs the game from the System object, with most of its state held in static fields. Awake loads
 * prefabs and particles into statics, and Start registers a chip per block type, reads the stage
 * data, creates the rescue counter and calls GameStart. Each Update counts down touchLock,
 * restores fire power after an item used it, and routes input: an open dialog takes it, then the
 * quit button or Escape, then the Galbenor button, and otherwise a touched block gets Tap while
 * the game is on. The static helpers keep the stage grid and the scene in step: IsSafety tests a
 * spread on the grid, Generate refills a column in both, and combo, rescue count and game over
 * update the UI.
 */
using UnityEngine;

public class Game : MonoBehaviour {
	public enum SE {
		HELP,
		STACK,
		BURN,
		BEEP_WALL,
		BEEP_HOST,
		DEATH_CRY,
		COLLAPSE,
		ESCAPE,
		BOMB,
		ITEM_DOWN_2=11,
		ITEM_DOWN_1=12,
	}
	public enum BGM {
		GAME,
		GAMEOVER,
	}
	public enum SCENE {
		GAMING,
		GAMEOVER,
	}
	public struct Vector2I {
		public int x;
		public int y;
		public Vector2I(int x,int y){
			this.x=x;
			this.y=y;
		}
	}

	// ストア・版の設定
	public static string version="1.0.0";
	public static string appleId="000000000";
	public static string publishSite="GOOGLE";
	public static string ASIN=string.Empty;

	public static SCENE scene;
	/// <summary>
	/// Cleared at the end of every Update, so a non-zero value blocks block taps only until that
	/// Update ends.
	/// </summary>
	public static int mode;
	public static float touchLock;
	public static GameObject befCursor;
	/// <summary>
	/// Indexed [column, row]. Row 0 is the bottom, a negative value marks an empty cell, and any
	/// other value is a block type. Column c sits at world x c - 5.
	/// </summary>
	public static int[,] stage;
	public static int nowStage=0;
	public static string[] blockName=new string[]{"Soil","Bomb","Wall","Survivor","ItemDown2","ItemDown1","Corpse","Dummy"};
	public static int firePower=3;
	public static bool WasPowerChangeUsed=false;

	public static GameObject PfCursor;
	public static GameObject PfCorpse;
	public static GameObject PfEscaper;
	public static GameObject PtItemAppear;
	public static GameObject PtTapSoil;
	public static GameObject PtIgniteFire;
	public static GameObject[] PtTapEffect;
	public static CornerButton quitButton;
	public static CornerButton galbenorButton;

	// 上から落ちてくるブロックの出現率
	static readonly short[] GENERATE_TABLE=new short[]{
		Block.TYPE_SOIL,Block.TYPE_SOIL,Block.TYPE_SOIL,Block.TYPE_SOIL,Block.TYPE_SOIL,Block.TYPE_SOIL,
		Block.TYPE_BOMB,Block.TYPE_SURVIVOR,Block.TYPE_SURVIVOR,Block.TYPE_ITEM_D2,Block.TYPE_ITEM_D1,
	};
	// 言語ダイアログのボタン順
	static readonly string[] LANGUAGE=new string[]{"English","Japanese","Spanish","French","Indonesian","Korean","Chinese_CN","Chinese_TW"};
	static int combo;
	static int escapeCount;
	static GUIText txtEscape;

	void Awake () {
		MUI.defaultScreenSize=new Vector2(640f,960f);
		PfCursor=Resources.Load("PreFab/Cursor") as GameObject;
		PfCorpse=Resources.Load("PreFab/Block/Corpse") as GameObject;
		PfEscaper=Resources.Load("PreFab/Escaper") as GameObject;
		PtItemAppear=Resources.Load("Particle/ItemAppear") as GameObject;
		PtTapSoil=Resources.Load("Particle/TapSoil") as GameObject;
		PtIgniteFire=Resources.Load("Particle/IgniteFire") as GameObject;
		PtTapEffect=new GameObject[Block.TYPE_MAX];
		for(int i=0;i<Block.TYPE_MAX;i++){
			PtTapEffect[i]=Resources.Load("Particle/TapEffect"+blockName[i]) as GameObject;
		}
	}

	void Start () {
		quitButton=GameObject.Find("QuitButton").GetComponent<CornerButton>();
		galbenorButton=GameObject.Find("GalbenorButton").GetComponent<CornerButton>();
		for(int i=0;i<Block.TYPE_MAX;i++){
			StageConstructer.SetChip(i,BlockPath(i),blockName[i]);
		}
		StageConstructer.ReadData("Stage/Stage");
		txtEscape=(MUI.Print("TextEscape",new Vector2(0.05f,0.95f),string.Empty,TextAnchor.UpperLeft) as GameObject).GetComponent<GUIText>();
		GameObject.Find("Menu").GetComponent<MyCanvas>().FadeIn();
		GameStart();
	}

	void Update () {
		if(0f<touchLock){
			touchLock-=Time.deltaTime;
		}
		// アイテムで下げた火力は一度使えば戻る
		if(WasPowerChangeUsed){
			SetFirePower(3);
			WasPowerChangeUsed=false;
		}

		if(MUI.IsDialog){
			DialogSwitch();
		}
		else if(quitButton.CallEveryFrame(true) || Input.GetKeyDown(KeyCode.Escape)){
			MIO.ToSystemMenu();
		}
		else if(galbenorButton.CallEveryFrame(true)){
			MIO.ToMoaisoftMenu(true);
		}
		else if(MyTouch.selectedGameObjectDown!=null){
			if(scene==SCENE.GAMING && touchLock<=0f && mode==0){
				Block script=MyTouch.selectedGameObjectDown.GetComponent<Block>();
				if(script!=null){
					script.Tap();
				}
			}
			// The touch is consumed even when the tap is refused, so touches during touchLock or
			// game over are dropped, not queued.
			MyTouch.selectedGameObjectDown=null;
		}
		mode=0;
	}

	void DialogSwitch(){
		string btn;
		switch(MUI.dialogKey){
		case "Review":
			MIO.ReviewInSwitch();
			break;
		case "Video":
			MIO.VideoInSwitch();
			break;
		case "SystemMenu":
			if(MUI.DialogUpdate(quitButton)=="0"){
				Application.Quit();
			}
			break;
		case "MoaisoftMenu":
			switch(MUI.DialogUpdate(galbenorButton)){
			case "1":ToHelp();break;
			case "2":MIO.Review();break;
			case "3":MIO.PrivacyPolicy();break;
			case "4":MIO.GameCatalog();break;
			}
			break;
		case "GameOver":
			if(MUI.DialogUpdate()=="0"){
				GameStart();
				MIO.DispReviewDialog(false);
			}
			break;
		case "Language":
			btn=MUI.DialogUpdate();
			if(btn!=string.Empty && int.Parse(btn)<LANGUAGE.Length){
				PlayerPrefs.SetString("Language",LANGUAGE[int.Parse(btn)]);
				PlayerPrefs.Save();
				Localize.LoadLanguageFile(true);
			}
			break;
		default:
			MUI.DialogUpdate();
			break;
		}
	}

	static void GameStart(){
		foreach(Block script in FindObjectsOfType<Block>()){
			Destroy(script.gameObject);
		}
		StageConstructer.Build(nowStage);
		stage=StageConstructer.stage;
		scene=SCENE.GAMING;
		SetFirePower(3);
		WasPowerChangeUsed=false;
		escapeCount=0;
		EscapeDisp(0);
		Music.Stop();
		Music.Play(BGM.GAME);
	}

	static string BlockPath(int type){
		if(type==Block.TYPE_SOIL || type==Block.TYPE_WALL){
			// ToString("0") gives at least one digit, so stage 0 yields Soil_00 and stage 12
			// yields Soil_012.
			return "PreFab/Block/"+blockName[type]+"/"+blockName[type]+"_0"+nowStage.ToString("0");
		}
		return "PreFab/Block/"+blockName[type];
	}

	public static void SetSound(){
		Sound.Set(SE.HELP,"Help",1.0f,1.0f);
		Sound.Set(SE.STACK,"Stack",1.0f,1.0f);
		Sound.Set(SE.BURN,"Burn",1.0f,1.0f);
		Sound.Set(SE.BEEP_WALL,"BeepWall",1.0f,1.0f);
		Sound.Set(SE.BEEP_HOST,"BeepHost",1.0f,1.0f);
		Sound.Set(SE.DEATH_CRY,"DeathCry",1.0f,1.0f);
		Sound.Set(SE.COLLAPSE,"Collapse",1.0f,1.0f);
		Sound.Set(SE.ESCAPE,"Escape",1.0f,1.0f);
		Sound.Set(SE.BOMB,"Bomb",1.0f,1.0f);
		Sound.Set(SE.ITEM_DOWN_2,"ItemDown2",1.0f,1.0f);
		Sound.Set(SE.ITEM_DOWN_1,"ItemDown1",1.0f,1.0f);
	}

	public static void SetMusic(){
		Music.Set(BGM.GAME,"Game",1.0f,1.0f,true);
		Music.Set(BGM.GAMEOVER,"GameOver",1.0f,1.0f,false);
	}

	public static void SetFirePower(int power){
		firePower=power;
	}

	// タップした場所から燃え広がる火が生存者に届かないか（Block.Fire と同じ規則）
	public static bool IsSafety(int x,int y,int power){
		// The tapped cell uses the first step, so power 3 reaches cells up to two steps away
		// through open cells. A survivor reached at any step makes the result false.
		return Spread(x,y,power-1,new int[stage.GetLength(0),stage.GetLength(1)]);
	}

	static bool Spread(int x,int y,int power,int[,] fired){
		if(x<0 || stage.GetLength(0)<=x || y<0 || stage.GetLength(1)<=y){
			return true;
		}
		int type=stage[x,y];
		// Cells off the grid, empty cells, walls and dummies stop the fire. A cell already reached
		// with at least the same power is not spread again.
		if(type<0 || type==Block.TYPE_WALL || type==Block.TYPE_DUMMY || power<fired[x,y]){
			return true;
		}
		if(type==Block.TYPE_SURVIVOR){
			return false;
		}
		// Storing power + 1 keeps 0 meaning unvisited: a cell reached with power 1 stores 2, and a
		// later arrival continues only with power 2 or more.
		fired[x,y]=power+1;
		if(power<=0){
			return true;
		}
		return Spread(x-1,y,power-1,fired) && Spread(x+1,y,power-1,fired) && Spread(x,y+1,power-1,fired) && Spread(x,y-1,power-1,fired);
	}

	// 空いたセルを詰めて、列の一番上に新しいブロックを落とす
	public static void Generate(float x){
		int col=(int)(x+5f);
		int h=stage.GetLength(1);
		short type=GENERATE_TABLE[Random.Range(0,GENERATE_TABLE.Length)];
		int y=0;
		// Finds the lowest empty cell, and the next loop pulls everything above it down by one, so
		// each call closes at most one gap. In a full column the scan stops at h, and the top
		// block is cleared and replaced.
		while(y<h && 0<=stage[col,y]){
			y++;
		}
		for(;y<h-1;y++){
			stage[col,y]=stage[col,y+1];
		}
		stage[col,h-1]=-1;
		y=0;
		while(y<h && 0<=stage[col,y]){
			y++;
		}
		if(y<h){
			stage[col,y]=type;
		}

		RaycastHit hit;
		float top=9.5f;
		if(Physics.Raycast(new Vector3(x,100f,0f),Vector3.down,out hit,200f)){
			// The ray from y 100 hits the highest collider in that column, and the new block
			// spawns one unit above it, but never below 9.5.
			top=Mathf.Max(top,hit.transform.position.y+1f);
		}
		GameObject obj=Instantiate(Resources.Load(BlockPath(type)),new Vector3(x,top,0f),Quaternion.identity) as GameObject;
		// Naming it exactly after its type lets Show find the type by name.
		obj.name=blockName[type];
	}

	public static void ComboStart(){
		combo=0;
	}

	public static void ComboAdd(Vector3 pos){
		combo++;
		if(2<=combo){
			MUI.ShowToast(combo.ToString()+" Combo!",Camera.main.WorldToScreenPoint(pos));
		}
	}

	public static void EscapeDisp(int n){
		// EscapeDisp(0) only refreshes the text. txtEscape is set in Start, so this must not run
		// before then.
		escapeCount+=n;
		txtEscape.text=Localize.GetText("Rescued")+" "+escapeCount.ToString();
	}

	public static void ToGameOver(){
		// Repeated calls after the first are ignored, so the game-over music and dialog start only
		// once.
		if(scene==SCENE.GAMEOVER){
			return;
		}
		scene=SCENE.GAMEOVER;
		Music.Stop();
		Music.Play(BGM.GAMEOVER);
		MUI.DialogSetup("GameOver",Localize.GetText("GameOver"),"MyDialog","{Replay(120)|");
	}

	public static void ToHelp(){
		MUI.DialogSetup("Help",Localize.GetText("HelpText"),"MyDialog","{Close(120)|");
	}

	public static void ToLanguageChange(){
		MUI.DialogSetup("Language",string.Empty,"MyDialog","English","Japanese|","Spanish","French|","Indonesian","Korean|","Chinese_CN","Chinese_TW|","{Cancel(120)|");
	}
}
