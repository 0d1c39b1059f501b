/*
 * Cycles through a set of objects so that one is active at a time, and shows the active object's
 * name in a UI text label. NextCamera wraps from the last object back to the first.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CameraSwitch: MonoBehaviour
{
    public GameObject[] objects;
    public Text text;

    int m_CurrentActiveObject;


    void OnEnable()
    {
        text.text = objects[m_CurrentActiveObject].name;
    }

    public void NextCamera()
    {
        int nextActiveObject = m_CurrentActiveObject + 1 >= objects.Length ? 0 : m_CurrentActiveObject + 1;

        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].SetActive(i == nextActiveObject);
        }

        m_CurrentActiveObject = nextActiveObject;
        text.text = objects[m_CurrentActiveObject].name;
    }
}
