/*
 * Keeps an integer amount and writes each new value into a UI text label as a decimal string.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyIndicator : MonoBehaviour {
    public Text label;
    int money;
    public int Money
    {
        get{return money;}
        set{
            money = value;
            label.text = value.ToString();
        }
    }

}
