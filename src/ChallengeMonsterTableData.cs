/*
 * Adds nothing to MonsterTableData but gives the challenge table its own row type.
 */
using UnityEngine;

public class ChallengeMonsterTableData : MonsterTableData
{
}
