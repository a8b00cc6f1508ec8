/*
 * Forwards UI pointer clicks on this object to a UnityEvent set in the inspector.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
public class MouseDownBehaviour : MonoBehaviour, IPointerClickHandler
{
    public UnityEvent OnClick; 
 
    public void OnPointerClick(PointerEventData eventData)
    { 
        OnClick.Invoke();
    }
}  
