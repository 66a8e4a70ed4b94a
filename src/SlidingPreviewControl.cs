using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class SlidingPreviewControl: MonoBehaviour, IDragHandler, IPointerDownHandler{
	[Header("SlidingPreview")]
	public Camera gameCam;
	public float defaultPreviewSize;
	public Slider previewSlider;
	RectTransform previewRect;
	public Canvas canvas;
	public RectTransform hidePosRectT;
	float xPos;
	float yPos;

	Vector3 offset;

    /// <summary>
    /// Call before any other method, because previewRect stays null until this runs.
    /// </summary>
    public void Init() {
		if (previewRect == null) {
			previewRect = GetComponent<RectTransform>();
		}
    }

	public void OnSliderChange()
    {
		previewRect.sizeDelta = new Vector2(defaultPreviewSize * previewSlider.value, defaultPreviewSize * previewSlider.value);
    }

	public void OnPointerDown(PointerEventData eventData) {
		// get mouse point in local canvas space, include camera info
		Vector2 localPoint;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, gameCam, out localPoint);
		// offset point is converted to local suace of the canvas. then reduced by panel position
		offset = canvas.transform.TransformPoint(localPoint) - previewRect.position;
		// Zeroing z keeps dragging from changing the panel's depth.
		offset.z = 0;
	}

	public void OnDrag(PointerEventData eventData) {
		// get mouse point in local canvas space, include camera info
		Vector2 localPoint;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, gameCam, out localPoint);
		// convert local canvas space back to world space to get position in world space, then reduce by offset amount
		previewRect.position = canvas.transform.TransformPoint(localPoint) - offset;
	}

	public void ShowPanel(bool animate)
	{
		// read previous canvas size and position
		xPos = PlayerPrefs.GetFloat("slidingPreviewX");
		yPos = PlayerPrefs.GetFloat("slidingPreviewY");
		// default
		if (xPos == 0) {
			xPos = 200;
		}
		if (yPos == 0) {
			yPos = 200;
		}
		gameObject.SetActive(true);
		// Without animation the saved position is not applied; the panel keeps its current
		// position and scale.
		if (animate) {
			StartCoroutine(_ShowPanel());
		}
	}

	IEnumerator _ShowPanel() {
		Vector2 targetPos = new Vector2(xPos, yPos);
		previewRect.anchoredPosition = hidePosRectT.anchoredPosition;
		previewRect.localScale = Vector3.zero;
		// lerping position
		float moveSpeed = Vector2.Distance(previewRect.anchoredPosition, targetPos) * 5;

		// MoveTowards lands exactly on its target, so these exact comparisons end the loop.
		while (previewRect.localScale != Vector3.one || previewRect.anchoredPosition != targetPos) {
			previewRect.localScale = Vector3.MoveTowards(previewRect.localScale, Vector3.one, 5 * Time.deltaTime);
			previewRect.anchoredPosition = Vector2.MoveTowards(previewRect.anchoredPosition, targetPos, moveSpeed * Time.deltaTime);
			yield return null;
		}
	}

	public void HidePanel()
	{
		// Save before the hide animation starts, so the stored position is where the user left the
		// panel, not the hide anchor.
		PlayerPrefs.SetFloat("slidingPreviewX", previewRect.anchoredPosition.x);
		PlayerPrefs.SetFloat("slidingPreviewY", previewRect.anchoredPosition.y);
		StopAllCoroutines();
		StartCoroutine(_HidePanel());
	}

	IEnumerator _HidePanel() {
		previewRect.localScale = Vector3.one;
		// lerping position
		float moveSpeed = Vector2.Distance(previewRect.anchoredPosition, hidePosRectT.anchoredPosition) * 5;

		while (previewRect.localScale != Vector3.zero || previewRect.anchoredPosition != hidePosRectT.anchoredPosition) {
			previewRect.localScale = Vector3.MoveTowards(previewRect.localScale, Vector3.zero, 5 * Time.deltaTime);
			previewRect.anchoredPosition = Vector2.MoveTowards(previewRect.anchoredPosition, hidePosRectT.anchoredPosition, moveSpeed * Time.deltaTime);
			yield return null;
		}
		// Deactivating only after the loop ends lets the shrink finish, since an inactive object
		// stops its coroutines.
		gameObject.SetActive(false);
	}
}
