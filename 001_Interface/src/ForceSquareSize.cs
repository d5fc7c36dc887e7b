/*
 * Keeps this RectTransform square every frame by shrinking its larger side to match its smaller
 * one. When its height rises above MinSize from at or below it, the object is also moved down by
 * half its height.
 */
using UnityEngine;

public class ForceSquareSize : MonoBehaviour
{
    Vector2 _OldSize;
    public float MinSize;
    public float MaxSize;

    void ResizeContentOnUpdate()
    {
        RectTransform rectTransform = gameObject.GetComponent<RectTransform>();

        Vector2 size = new Vector2(rectTransform.sizeDelta.x, rectTransform.sizeDelta.y);

        if (size.x != size.y)
        {
            // For example, a size of 100 by 60 becomes 60 by 60.
            rectTransform.sizeDelta = size.x < size.y ? new Vector2(size.x, size.x) : new Vector2(size.y, size.y);
        }
    }

    // Use this for initialization
    void Start()
    {
        if (gameObject != null)
        {
            _OldSize = gameObject.GetComponent<RectTransform>().sizeDelta;
        }
    }

    // Update is called once per frame
    void Update()
    {
        //Move down
        if (_OldSize.y <= MinSize)
        {
            if (gameObject.GetComponent<RectTransform>().sizeDelta.y > MinSize)
            {
                Vector3 temp = gameObject.transform.localPosition;
                gameObject.transform.localPosition = new Vector3(temp.x, -(gameObject.GetComponent<RectTransform>().sizeDelta.y / 2f), temp.z);
            }
        }

        // This is recorded before squaring, so next frame's MinSize check sees this frame's
        // unsquared height.
        _OldSize = gameObject.GetComponent<RectTransform>().sizeDelta;

        ResizeContentOnUpdate();
    }
}
