/*
 * Forwards a pointer release on this object to the scene's MainHome by calling MoreGames.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HomeButton : MonoBehaviour, IPointerUpHandler {
    MainHome hs;
    void Awake()
    {
        hs = FindObjectOfType<MainHome>();
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        hs.MoreGames();
    }
}
