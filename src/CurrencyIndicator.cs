/*
 * Shows coin and diamond counts as text and switches every debris object on or off together.
 * Callers push values in, and nothing is refreshed per frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrencyIndicator : MonoBehaviour {

    public Text CoinNum;
    public Text DiamondNum;

    public GameObject[]	debris;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    public void setCoinNum(int value)
    {
        CoinNum.text = value.ToString();
    }

    public void setDiamondNum(int value)
    {
        DiamondNum.text = value.ToString();
    }

	public void ShowDebris(bool value)
	{
		for (int i = 0; i < debris.Length; i++)
		{
			debris[i].SetActive(value);
		}
	}

}
