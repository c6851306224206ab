/*
 * Scrolls the main texture of material slot targetMaterialSlot, adding speedX and speedY per
 * second to its offset without bound.
 */
using UnityEngine;

public class SM_UVScroller : MonoBehaviour {

	public int targetMaterialSlot;	
	public float speedY = .5f;
	public float speedX;
	private float timeWentX;
	private float timeWentY;
	public void Start () {
	
	}
	

	public void Update () {
		timeWentY += Time.deltaTime * speedY;
		timeWentX += Time.deltaTime * speedX;
		GetComponent<Renderer>().materials[targetMaterialSlot].SetTextureOffset("_MainTex", new Vector2(timeWentX, timeWentY) );
	}
}
