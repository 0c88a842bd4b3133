/*
 * Lazily provides a single StaticCoroutine component. It reuses one already in the scene, or
 * creates a new GameObject holding one.
 */
using UnityEngine;

public class StaticCoroutine : MonoBehaviour
{
    static StaticCoroutine _instance;
    
    public static StaticCoroutine Instance
    {
        get
        {
            // Unity's null check also treats a destroyed component as null, so a destroyed
            // instance gets replaced.
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<StaticCoroutine>();
                if (_instance == null)
                {
                    var gameObject = new GameObject("StaticCoroutine");
                    _instance = gameObject.AddComponent<StaticCoroutine>();
                }
            }
            return _instance;
        }
    }
}
