/*
 * Holds the pawn a grabber drags and releases it when no touch remains, except for fox grabbers.
 */
using UnityEngine;

public class Dragger : MonoBehaviour
{

    public GrabberType Type;

    [HideInInspector]
    public ChickenPawn DraggedChicken;

    void Start()
    {

    }

    void Update()
    {
        if (Input.touchCount < 1 && Type != GrabberType.Fox)
        {
            DropGrabbedActor();
        }
    }
    /// <summary>
    /// Notifies the pawn before clearing it; with nothing held it does nothing.
    /// </summary>
    public void DropGrabbedActor()
    {
        if (DraggedChicken != null)
        {
            DraggedChicken.NotifyReleased(this);
            DraggedChicken = null;
        }
    }
}
