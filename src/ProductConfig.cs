/*
 * Five string constants, gold1 to gold5, that other code refers to by name.
 */
using UnityEngine;

public class ProductConfig
{
    public const string gold1 = "com.selnera.aoe.gold_1";
    public const string gold2 = "com.selnera.aoe.gold_2";
    public const string gold3 = "com.selnera.aoe.gold_3";
    public const string gold4 = "com.selnera.aoe.gold_4";
    public const string gold5 = "com.selnera.aoe.gold_5";
}
