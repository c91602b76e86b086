/*
 * Holds string keys, each equal to its own field name, so code can refer to a text entry by field
 * instead of a literal. The keys are grouped into instructions, speed settings, reset
 * confirmation, tutorial steps, level results, spells and towers. These are static fields rather
 * than const or readonly, so any code can reassign one at runtime and every later reader sees the
 * new value. A typo in a value would not be caught by the compiler, so new keys must repeat the
 * field name exactly.
 */
using UnityEngine;

public class LString
{
    /// <summary>
    /// Three instruction keys, A to C.
    /// </summary>
    public static string INSTR_A = "INSTR_A";
    public static string INSTR_B = "INSTR_B";
    public static string INSTR_C = "INSTR_C";

    public static string FAST = "FAST";
    public static string NORMAL = "NORMAL";
    public static string SLOW = "SLOW";

    /// <summary>
    /// Two confirmation keys, then the reset, yes and no choices.
    /// </summary>
    public static string CONFIRM_RESET1 = "CONFIRM_RESET1";
    public static string CONFIRM_RESET2 = "CONFIRM_RESET2";
    public static string RESET = "RESET";
    public static string YES = "YES";
    public static string NO = "NO";

    /// <summary>
    /// One key for each of four tutorial steps.
    /// </summary>
    public static string TUTORIAL_INDICATOR = "TUTORIAL_INDICATOR";
    public static string TUTORIAL_BUILDSPOT = "TUTORIAL_BUILDSPOT";
    public static string TUTORIAL_BUILD_SELECT = "TUTORIAL_BUILD_SELECT";
    public static string TUTORIAL_BUILD_CONFIRM = "TUTORIAL_BUILD_CONFIRM";

    /// <summary>
    /// Two variants each of the success and retry keys, then failed and completed.
    /// </summary>
    public static string GOOD_JOB1 = "GOOD_JOB1";
    public static string GOOD_JOB2 = "GOOD_JOB2";
    public static string TRY_AGAIN1 = "TRY_AGAIN1";
    public static string TRY_AGAIN2 = "TRY_AGAIN2";
    public static string LEVEL_FAILED = "LEVEL_FAILED";
    public static string LEVEL_COMPLETED = "LEVEL_COMPLETED";

    /// <summary>
    /// Spells come in DESC and NAME pairs for poison, fire and ice.
    /// </summary>
    public static string SPELL_DESC_POISON = "SPELL_DESC_POISON";
    public static string SPELL_NAME_POISON = "SPELL_NAME_POISON";
    public static string SPELL_DESC_FIRE = "SPELL_DESC_FIRE";
    public static string SPELL_NAME_FIRE = "SPELL_NAME_FIRE";
    public static string SPELL_DESC_ICE = "SPELL_DESC_ICE";
    public static string SPELL_NAME_ICE = "SPELL_NAME_ICE";

    /// <summary>
    /// Towers use the same DESC and NAME pairs for five kinds.
    /// </summary>
    public static string TOWER_DESC_LIGHTNING = "TOWER_DESC_LIGHTNING";
    public static string TOWER_NAME_LIGHTNING = "TOWER_NAME_LIGHTNING";
    public static string TOWER_DESC_FIRE = "TOWER_DESC_FIRE";
    public static string TOWER_NAME_FIRE = "TOWER_NAME_FIRE";
    public static string TOWER_DESC_ICE = "TOWER_DESC_ICE";
    public static string TOWER_NAME_ICE = "TOWER_NAME_ICE";
    public static string TOWER_DESC_STONE= "TOWER_DESC_STONE";
    public static string TOWER_NAME_STONE = "TOWER_NAME_STONE";
    public static string TOWER_DESC_ARCHER = "TOWER_DESC_ARCHER";
    public static string TOWER_NAME_ARCHER= "TOWER_NAME_ARCHER";
}
