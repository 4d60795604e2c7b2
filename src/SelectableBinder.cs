/*
 * Moves a set of child RectTransforms up or down while a Selectable is held, by the height
 * difference between its pressed and normal sprites. Positions are captured once in Start, and
 * pointer events move the children away from them or restore them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Selectable))]
public class SelectableBinder : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private RectTransform[] bindingObjects;

    private Selectable _selectableObject;
    private Selectable SelectableObject
    {
        get
        {
            if (_selectableObject == null)
            {
                _selectableObject = GetComponent<Selectable>();
            }

            return _selectableObject;
        }
    }

    private Dictionary<RectTransform, float> originals = new Dictionary<RectTransform, float>(); 

    private bool isDown = false;

    private float _offset;

    private IEnumerator Start()
    {
        // Waits one frame so sprites and layout are set before the offset and the starting
        // positions are read.
        yield return new WaitForEndOfFrame();

        // Example: pressed sprite 90 tall and normal sprite 100 tall give an offset of -10, so
        // bound objects shift down 10 units while pressed.
        _offset = SelectableObject.spriteState.pressedSprite.rect.height - SelectableObject.image.sprite.rect.height;

        for (int i = 0; i < bindingObjects.Length; ++i)
        {
            // Dictionary.Add throws on a duplicate key, so each RectTransform may appear in
            // bindingObjects only once.
            originals.Add(bindingObjects[i], bindingObjects[i].anchoredPosition.y);
        }
    }

    public void OnPointerDown(PointerEventData pointerEventData)
    {
        if (!SelectableObject.interactable)
            return;

        OnEnter();

        isDown = true;
    }

    public void OnPointerUp(PointerEventData pointerEventData)
    {
        if (!SelectableObject.interactable)
            return;

        OnLeave();

        isDown = false;
    }

    public void OnPointerEnter(PointerEventData pointerEventData)
    {
        if (!SelectableObject.interactable)
            return;

        // Only moves the children while the press is held: dragging out restores them, dragging
        // back in shifts them again.
        if (isDown)
        {
            OnEnter();
        }
    }

    public void OnPointerExit(PointerEventData pointerEventData)
    {
        if (!SelectableObject.interactable)
            return;

        if (isDown)
        {
            OnLeave();
        }
    }

    private void OnEnter()
    {
        for (int i = 0; i < bindingObjects.Length; ++i)
        {
            Vector3 pos = bindingObjects[i].anchoredPosition;
            pos.y = originals[bindingObjects[i]] + _offset; 
            bindingObjects[i].anchoredPosition = pos;
        }
    }

    private void OnLeave()
    {
        for (int i = 0; i < bindingObjects.Length; ++i)
        {
            Vector3 pos = bindingObjects[i].anchoredPosition;
            pos.y = originals[bindingObjects[i]];
            bindingObjects[i].anchoredPosition = pos;
        }
    }
}
