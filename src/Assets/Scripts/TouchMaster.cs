/*
 * Recognises a tap with the first touch. The raycast hit under the finger is stored when the touch
 * begins, and on release the object is acted on by name only if the same collider is hit again.
 */
using UnityEngine;

public class TouchMaster : MonoBehaviour
{
    /// <summary>
    /// Hit stored at touch start; until a touch begins on a collider its collider is null, so no
    /// release can match it.
    /// </summary>
    RaycastHit2D target;

    void Update()
    {
        // ********************** 터치 이벤트 - Auto Function 사용 시 콜라이더 존재해야함 ********************
        // 모바일 터치 이벤트
        if(Input.touchCount > 0) {
            if(Input.GetTouch(0).phase == TouchPhase.Began) {
                // A zero-length ray finds only 2D colliders that overlap the touched world point.
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position), Vector2.zero);

                if(hit.collider != null) {
                    target = hit;
                }
            }

            if(Input.GetTouch(0).phase == TouchPhase.Ended) {
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position), Vector2.zero);
                // Comparing colliders rather than positions lets the finger move within the same
                // object and still count as a tap.
                if(hit.collider != null && target.collider == hit.collider) {
                    switch(hit.collider.gameObject.name) {
                        // 타워버튼
                        case "TowerButton":
                            break;
                    }
                }
            }
        }
    }
}
