using UnityEngine;
using UnityEngine.UI;
using PelvoNia.UI;

public class HallMainUI : MonoBehaviour
{
    void Start()
    {
    }
    void Update()
    {
    }
}
