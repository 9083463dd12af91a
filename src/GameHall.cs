/*
 * Attaches the UI manager to this object's transform on start and asks it to show.
 */
using UnityEngine;
using UnityEngine.UI;

class GameHall : SceneSingletonRequireExisting<GameHall>
{
    void Start()
    {
        UIManager.Instance.Attach(transform);

        UIManager.Instance.WantToShow();
    }

    void OnDisable()
    {
        
    }
}
