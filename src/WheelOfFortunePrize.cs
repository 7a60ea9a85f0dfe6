/*
 * Serializable prize entry: an amount, its currency and a chance weight.
 */
using UnityEngine;

[System.Serializable]
public class WheelOfFortunePrize
{
    public int prize;
    public CurrencyInGame currency;
    public int chance;
}
