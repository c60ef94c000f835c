/*
 * Component with no members, so attaching it adds no behaviour.
 */
using Cards;
using Engine.Cards;
using UnityEngine;

public class TestHandEvaluator : MonoBehaviour
{

}
