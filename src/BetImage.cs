using UnityEngine;
using UnityEngine.UI;

public class BetImage : MonoBehaviour
{
    public Text bet;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Shows the raw amount, with no short number format.
    /// </summary>
    public void Init(long amount)
    {
        bet.text = amount.ToString();
    }
}
