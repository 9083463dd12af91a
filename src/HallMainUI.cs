/*
 * Hall screen component whose Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class HallMainUI : MonoBehaviour
{
    void Start()
    {
    }
    void Update()
    {
    }
}
