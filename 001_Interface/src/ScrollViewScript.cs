/*
 * Keeps the items inside a scroll view's content object fitted to its viewport, frame by frame.
 * Start looks up the child named "Content" under Viewport and records its size. Each Update then
 * shifts the content when its height first rises past MinSize.y, and calls ResizeContentOnUpdate.
 * That method fits every content child to the viewport minus Padding on both sides, clamped by
 * MinSize and MaxSize. When both square flags are set, the square-width mode wins over the
 * square-height mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollViewScript : MonoBehaviour
{
    /// <summary>
    /// Content sizeDelta seen on the previous frame; Update compares against it to catch the frame
    /// on which the height crosses MinSize.y.
    /// </summary>
    private Vector2 _OldViewportContentSize = new Vector2();
    /// <summary>
    /// Set only in Start from Viewport's child named "Content"; it stays null if either is missing,
    /// and then Update does nothing.
    /// </summary>
    private GameObject _ViewportContent;

    public GameObject Viewport;

    /// <summary>
    /// Space kept on each side of a child, so every fit target is the viewport extent minus twice
    /// this value.
    /// </summary>
    public float Padding;
    public bool ForceSquareSizeOnHeight;
    public bool ForceSquareSizeOnWidth = true;
    /// <summary>
    /// The shrink branches apply only MinSize as a floor, and the grow branches apply only MaxSize
    /// as a cap.
    /// </summary>
    public Vector2 MinSize = new Vector2(32, 32);
    public Vector2 MaxSize = new Vector2(128, 128);

    private void ResizeContentOnUpdate()
    {
        // Walks the direct children of the content only; each child is expected to carry a
        // RectTransform.
        foreach (Transform child in _ViewportContent.transform)
        {
            RectTransform childrenRectTransform = child.gameObject.GetComponent<RectTransform>();
            Rect viewportRect = Viewport.GetComponent<RectTransform>().rect;

            Vector2 newSizeDelta = new Vector2(childrenRectTransform.sizeDelta.x, childrenRectTransform.sizeDelta.y);

            if (ForceSquareSizeOnWidth)
            {
                float newSize = childrenRectTransform.sizeDelta.x;

                // The child plus padding is too wide, so it shrinks to the free width, floored at
                // MinSize.x. Example: viewport 100, Padding 10, child 128 gives 148 > 100, so the
                // new size is 80.
                if ((childrenRectTransform.rect.width + (Padding * 2)) > viewportRect.width)
                {
                    newSize = ((viewportRect.width - (Padding * 2)) < MinSize.x ? MinSize.x : (viewportRect.width - (Padding * 2)));
                }
                // The child is too narrow, so it grows to the free width, capped at MaxSize.x.
                // Example: viewport 200, Padding 10, child 100 gives 120 < 200 and a free width of
                // 180, so the new size is 128. When child plus padding equals the viewport width,
                // neither branch runs, which keeps the 80 from the shrink example steady on later
                // frames.
                if ((childrenRectTransform.rect.width + (Padding * 2)) < viewportRect.width)
                {
                    newSize = ((viewportRect.width - (Padding * 2)) > MaxSize.x ? MaxSize.x : (viewportRect.width - (Padding * 2)));
                }

                // Assigns only when the square differs, so the RectTransform is not rewritten
                // every frame; both axes get the width-derived size.
                if (newSize != childrenRectTransform.sizeDelta.x || newSize != childrenRectTransform.sizeDelta.y)
                {
                    childrenRectTransform.sizeDelta = new Vector2(newSize, newSize);
                }
            }
            else if (ForceSquareSizeOnHeight)
            {
                // Same fitting as the width mode, but driven by the viewport height and the y
                // bounds; this runs only when ForceSquareSizeOnWidth is false.
                float newSize = childrenRectTransform.sizeDelta.y;

                if (childrenRectTransform.rect.height + (Padding * 2) > viewportRect.height)
                {
                    newSize = ((viewportRect.height - (Padding * 2)) < MinSize.y ? MinSize.y : (viewportRect.height - (Padding * 2)));
                }
                if ((childrenRectTransform.rect.height + (Padding * 2)) < viewportRect.height)
                {
                    newSize = ((viewportRect.height - (Padding * 2)) > MaxSize.y ? MaxSize.y : (viewportRect.height - (Padding * 2)));
                }

                if (newSize != childrenRectTransform.sizeDelta.y || newSize != childrenRectTransform.sizeDelta.x)
                {
                    childrenRectTransform.sizeDelta = new Vector2(newSize, newSize);
                }
            }
            else
            {

                // Each axis is fitted on its own here, so children need not be square; an axis
                // cannot be both too large and too small, so the test order does not change the
                // result.
                if ((childrenRectTransform.rect.width + (Padding * 2)) > viewportRect.width)
                {
                    newSizeDelta.x = ((viewportRect.width - (Padding * 2)) < MinSize.x ? MinSize.x : (viewportRect.width - (Padding * 2)));
                }

                if ((childrenRectTransform.rect.height + (Padding * 2)) > viewportRect.height)
                {
                    newSizeDelta.y = ((viewportRect.height - (Padding * 2)) < MinSize.y ? MinSize.y : (viewportRect.height - (Padding * 2)));
                }

                if ((childrenRectTransform.rect.width + (Padding * 2)) < viewportRect.width)
                {
                    newSizeDelta.x = ((viewportRect.width - (Padding * 2)) > MaxSize.x ? MaxSize.x : (viewportRect.width - (Padding * 2)));
                }

                if ((childrenRectTransform.rect.height + (Padding * 2)) < viewportRect.height)
                {
                    newSizeDelta.y = ((viewportRect.height - (Padding * 2)) > MaxSize.y ? MaxSize.y : (viewportRect.height - (Padding * 2)));
                }

                if (newSizeDelta.x != childrenRectTransform.sizeDelta.x || newSizeDelta.y != childrenRectTransform.sizeDelta.y)
                {
                    childrenRectTransform.sizeDelta = newSizeDelta;
                }
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        // Without a Viewport no content is looked up, leaving _ViewportContent null.
        if (Viewport != null)
        {
            _ViewportContent = Viewport.transform.Find("Content") != null ? Viewport.transform.Find("Content").gameObject : null;

            if (_ViewportContent != null)
            {
                _OldViewportContentSize = _ViewportContent.GetComponent<RectTransform>().sizeDelta;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Without a viewport content there is nothing to move or fit.
        if (_ViewportContent == null)
            return;

        // Fires only on the frame the height goes from at most MinSize.y on the last frame to
        // above it, since _OldViewportContentSize is refreshed every frame below.
        if (_OldViewportContentSize.y <= MinSize.y)
        {
            if (_ViewportContent.GetComponent<RectTransform>().sizeDelta.y > MinSize.y)
            {
                Vector3 vec = _ViewportContent.transform.localPosition;

                // Moves the content's local y to minus half its height, keeping x and z.
                _ViewportContent.transform.localPosition = new Vector3(vec.x, -(_ViewportContent.GetComponent<RectTransform>().sizeDelta.y / 2), vec.z);
            }
        }

        // Recorded before the children are resized.
        _OldViewportContentSize = _ViewportContent.GetComponent<RectTransform>().sizeDelta;

        ResizeContentOnUpdate();
    }
}
