/*
 * Creates one copy of the menuUI prefab when this component wakes, and keeps it in m_Go.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuSceneLoader : MonoBehaviour {

    public GameObject menuUI;
    GameObject m_Go;

    void Awake()
    {
        if (m_Go == null)
        {
            m_Go = Instantiate(menuUI);
        }
    }
}
