using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scrolls a list while an arrow button is held: Init tells how many steps the list has, a Move
/// starts the scroll that way and StopMovement ends it.
/// </summary>
public class ScrollViewManipulator : MonoBehaviour
{
    public ScrollRect scrollRect;
    public float stepsPerSecond = 4f;

    int stepCount;
    float directionX;
    float directionY;

    public void Init(int stepCount)
    {
        this.stepCount = stepCount;
        StopMovement();
        scrollRect.horizontalNormalizedPosition = 0f;
        scrollRect.verticalNormalizedPosition = 1f;
    }

    public void MoveLeft()
    {
        directionX = -1f;
    }

    public void MoveRight()
    {
        directionX = 1f;
    }

    public void MoveUp()
    {
        directionY = 1f;
    }

    public void MoveDown()
    {
        directionY = -1f;
    }

    public void StopMovement()
    {
        directionX = 0f;
        directionY = 0f;
    }

    void Update()
    {
        if (stepCount > 0)
        {
            float step = stepsPerSecond * Time.deltaTime / stepCount;
            scrollRect.horizontalNormalizedPosition = Mathf.Clamp01(scrollRect.horizontalNormalizedPosition + directionX * step);
            scrollRect.verticalNormalizedPosition = Mathf.Clamp01(scrollRect.verticalNormalizedPosition + directionY * step);
        }
    }
}
