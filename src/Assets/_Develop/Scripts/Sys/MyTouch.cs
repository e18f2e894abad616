/*
 * Reads mouse or touch input each frame into static fields shared by every instance: a
 * single-pointer selection, and with useMultiTouch a five-slot table of per-finger state. Each
 * pointer is raycast up to 100 units into the scene, and pointers over UI are not raycast.
 * selectedGameObjectDown is set only on the frame a press begins. With useEffect, an attached
 * ParticleSystem follows the pointer and emits particles.
 */
using UnityEngine;

public class MyTouch : MonoBehaviour {
	// ////////////////////
	public const int MAX = 5;
	public struct TouchStatus {
		public int fingerId;
		public Touch touch;
		public TouchPhase phase;
		public Vector2 position;
		public GameObject selectedGameObject;
		public GameObject selectedGameObjectDown;
		public Vector3 selectedHit;
	}
	/// <summary>
	/// Slots are matched to touches by fingerId; -1 marks a free slot.
	/// </summary>
	public static TouchStatus[] status = new TouchStatus[MAX];

	public bool useMultiTouch = false;

	public bool useEffect = false;
	ParticleSystem par;
	public float fixedPosition = 5f;
	
	public static GameObject selectedGameObject;
	public static GameObject selectedGameObjectDown;
	public static Vector3 selectedHit;

	// ////////////////////
	void Awake() {
		for (int i = 0; i < MAX; ++i) {
			// The table is static, so each instance's Awake resets the shared slots.
			status[i].fingerId = -1;
		}
		par = gameObject.GetComponent<ParticleSystem>();

		if (useMultiTouch) {
			// マルチタッチ有効化
			Input.multiTouchEnabled = true;
		}
	}
	
	// ////////////////////
	void Update () {
		Update_TouchObject();

		if (useMultiTouch) {
			Update_MultiTouch();
		}

		if (useEffect && par != null) {
			Update_Effect();
		}
	}

	// ////////////////////
	void Update_TouchObject() {
		// While nothing is held, the static selection keeps its values from the last held frame.
		if (!Input.GetMouseButton(0)) {
			return;
		}
		
		// Canvas（FreeTouchOnly=true）
		if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) {
			selectedGameObject = null;
			selectedGameObjectDown = null;
			selectedHit = Vector3.zero;
			return;
		}

		//
		// Ray で当たったGameObjectのみを取得。
		// CanvasからのRaycastは null なので無視される。
		//
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 100)) {
			// GameObjectを取得
			selectedGameObject = hit.collider.gameObject;
			if (Input.GetMouseButtonDown(0)) {
				selectedGameObjectDown = hit.collider.gameObject;
			}
			else {
				selectedGameObjectDown = null;
			}
			selectedHit = hit.point;
		}
		else {
			selectedGameObject = null;
			selectedGameObjectDown = null;
			selectedHit = Vector3.zero;
		}
	}

	// ////////////////////
	void Update_MultiTouch() {
		bool[] flags = new bool[MAX];
		flags[0] = false;

		// タップなしの場合（マウス）
		if (Input.touches.Length <= 0) {
			// GUI操作
			if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) {
				status[0].fingerId = -1;
				status[0].selectedGameObject = status[0].selectedGameObjectDown = null;
				return;
			}

			// 入力デバイスが確定された場合
			// マウス入力
			if (Input.GetMouseButtonDown(0)) {
				// Mouse path, taken when there are no touches: slot 0 with fingerId 0 stands for
				// the mouse. The release frame still gets Ended and one more raycast; slot 0 is
				// freed only when the button shows no activity.
				status[0].phase = TouchPhase.Began;
			}
			else if (Input.GetMouseButtonUp(0)) {
				status[0].phase = TouchPhase.Ended;
			}
			else if (Input.GetMouseButton(0)) {
				status[0].phase = TouchPhase.Moved;
			}
			else {
				status[0].fingerId = -1;
				status[0].selectedGameObject = null;
				status[0].selectedGameObjectDown = null;
				status[0].selectedHit = Vector3.zero;
				return;
			}
			status[0].position = Input.mousePosition;
			// タッチIDをマウス固定
			status[0].fingerId = 0;
			
			//
			// Ray で当たったGameObjectのみを取得。
			// CanvasからのRaycastは null なので無視される。
			//
			Ray ray = Camera.main.ScreenPointToRay(status[0].position);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 100)) {
				// GameObjectを取得
				status[0].selectedGameObject = hit.collider.gameObject;
				status[0].selectedGameObjectDown = status[0].phase == TouchPhase.Began ? hit.collider.gameObject : null;
				status[0].selectedHit = hit.point;
			}
			else {
				status[0].selectedGameObject = null;
				status[0].selectedGameObjectDown = null;
				status[0].selectedHit = Vector3.zero;
			}
			
			return;
		}

		// 検索ループ（作成済み）
		foreach (Touch t in Input.touches) {
			// GUI操作
			if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(t.fingerId)) {
				// A touch over UI is skipped, so its slot goes unseen and is freed below.
				continue;
			}

			// フェーズの更新
			bool flgFind = false;
			// A finger already in the table updates its slot and marks it seen.
			for (int i=0; i<MAX; i++) {
				if (t.fingerId == status[i].fingerId) {
					status[i].touch = t;
					status[i].phase = t.phase;
					status[i].position = t.position;
					flags[i] = true;
					flgFind = true;
					break;
				}
			}
			if (flgFind) {
				continue;
			}

			// 新しい指の場合
			for (int j=0; j<MAX; j++) {
				// A new finger takes the first free slot; with all 5 in use it is dropped for this
				// frame.
				if (status[j].fingerId == -1) {
					status[j].touch = t;
					status[j].fingerId = t.fingerId;
					status[j].phase = t.phase;
					status[j].position = t.position;
					flags[j] = true;
					break;
				}
			}
		}

		// フェーズ更新
		for (int i=0; i<MAX; i++) {
			// Seen slots are raycast from their touch; unseen slots are freed, which is how lifted
			// fingers leave the table.
			if (flags[i]) {
				Ray ray = Camera.main.ScreenPointToRay(status[i].touch.position);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit, 100)) {
					// GameObjectを取得
					status[i].selectedGameObject = hit.collider.gameObject;
					status[i].selectedGameObjectDown = status[i].phase == TouchPhase.Began ? hit.collider.gameObject : null;
					status[i].selectedHit = hit.point;
				}
				else {
					status[i].selectedGameObject = status[i].selectedGameObjectDown = null;
					status[i].selectedHit = Vector3.zero;
				}
			}
			else {
				status[i].fingerId = -1;
				status[i].selectedGameObject = status[i].selectedGameObjectDown = null;
				status[i].selectedHit = Vector3.zero;
			}
		}
	}
	
	// ////////////////////
	void Update_Effect() {
		if (!Input.GetMouseButton(0)) {
			return;
		}

		Vector3 vec = Camera.main.ScreenToWorldPoint(Input.mousePosition);

		// In XZ mode the height is replaced by fixedPosition, otherwise the depth is.
		if (MUI.planeMode == MUI.PLANE.XZ) {
			transform.position = new Vector3(vec.x, fixedPosition, vec.z);
		}
		else {
			transform.position = new Vector3(vec.x, vec.y, fixedPosition);
		}

		// Emits 20 particles on the press frame, then about one frame in five emits one while
		// held.
		if (Input.GetMouseButtonDown(0)) {
			par.Emit(20);
		}
		else if (Random.Range(0, 100) < 20) {
			par.Emit(1);
		}
	}
}
