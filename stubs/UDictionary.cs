// Stand-in for the serializable dictionary plug-in: a Dictionary that the Inspector could edit.
[System.Serializable] public class UDictionary<TKey, TValue> : System.Collections.Generic.Dictionary<TKey, TValue> { }
