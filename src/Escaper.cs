/*
 * Escaper animates a rescued survivor: over half a second it eases 1 to 2 units toward negative z,
 * then walks right at a random speed while hopping, and removes itself at x 10.
 */
using UnityEngine;

public class Escaper : MonoBehaviour {
	private const int MODE_JUMP=0;
	private const int MODE_STEP=1;
	private int mode;
	private float count;
	private Vector3 posStart;
	private Vector3 posFinal;
	private MySprite spriteScript;

	private float jumpPower=1f;
	private float walkSpeed=1f;
	private float frequency=1f;

	// Use this for initialization
	void Start () {
		posStart=transform.position;
		posFinal=posStart+new Vector3(0f,0f,-1f-Random.Range(0f,1f));
		mode=MODE_JUMP;
		count=0f;
		walkSpeed=Random.Range(0.5f,2f);
		jumpPower=Random.Range(1f,2f);
		frequency=Random.Range(1f,10f);

		spriteScript=gameObject.GetComponent<MySprite>();
		spriteScript.setTableByGrid(2,1);
		spriteScript.setPattern(2,0.5f);
		spriteScript.Play();
	}
	
	// Update is called once per frame
	void Update () {
		float x=transform.position.x;
		float y=transform.position.y;
		float z=transform.position.z;

		switch(mode){
		case MODE_JUMP:
			z=Mathf.SmoothStep(posStart.z,posFinal.z,count);
			count+=Time.deltaTime*2f;
			if(1f<=count){
				z=posFinal.z;
				mode=MODE_STEP;
				count=0f;
			}
			break;

		case MODE_STEP:
			x+=walkSpeed*Time.deltaTime;
			// Max keeps 0.5 as ground level, so each hop is a positive sine arch up to jumpPower,
			// followed by a rest while the sine is below 0.5.
			y=Mathf.Max(0.5f,Mathf.Sin(count*frequency)*jumpPower);
			count+=Time.deltaTime;
			break;
		}


		transform.position=new Vector3(x,y,z);
		if(10f<=x)Destroy(gameObject);
	}
}
