/*
 * After timeDelay seconds of frame time from Start, moves ObjectToMove to local position FinishPos
 * and removes this component. The timer advances only while enabled.
 */
using UnityEngine;

public class MoveGOAfterDelay : MonoBehaviour
{
    public float timeDelay;
    public GameObject ObjectToMove;
    public Vector3 FinishPos;

    CTimer _timer;

    void Start()
    {
        _timer = new CTimer( () =>
            {
                ObjectToMove.transform.localPosition = FinishPos;
                Destroy( this );
            } );

        _timer.time = timeDelay;
        _timer.enabled = true;
    }

    void Update()
    {
        if (_timer.enabled) {
            _timer.Update( Time.deltaTime );
        }
    }
}
