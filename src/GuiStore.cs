/*
 * Holds scene references for a store screen: a raycast layer, three buttons and a money label. Its
 * purchase callbacks take Market ITransaction values, but those callbacks and the touch methods
 * have empty bodies, so the component performs no action.
 */
using UnityEngine;

using Market;

public class GuiStore : MonoBehaviour {

	[SerializeField]
	private LayerMask Layer;
	
	[SerializeField]
	private GameObject _btn_removeads;
	[SerializeField]
	private GameObject _btn_unlockall;

	[SerializeField]
	private GameObject _btn_restoreTransactions;

	[SerializeField]
	private TextMesh _labelMoney;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void buyUnlockAllSuccess(ITransaction transaction)
	{
	}
	
	void buyRemoveAdsSuccess(ITransaction transaction)
	{
	}
	
	void buyCoinsSuccess(ITransaction transaction)
	{
	}

	void listenRestoreTransactionsSuccess()
	{
		
	}

	void OnPointerDown(Vector3 position){
	}

	void leerTouch()
	{
	}
}
