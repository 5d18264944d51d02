/*
 * Holds a lazily created, scene-persistent PracticeModeManager whose lifecycle methods are empty.
 */
using UnityEngine;

public class PracticeModeManager : MonoBehaviour
{
    static private GameObject    RootGameObject;
    static private PracticeModeManager Inst;


    static string RootGameObjectName = "PracticeModeManager";


    static public PracticeModeManager Instance
    {
        get
        {
            // The first access creates the host object and component and keeps them across scene
            // loads; later accesses return that same component.
            if ( PracticeModeManager.Inst == null )
            {
                RootGameObject = new GameObject( RootGameObjectName );
                Inst = RootGameObject.AddComponent<PracticeModeManager>();
                DontDestroyOnLoad( RootGameObject );
            }

            return PracticeModeManager.Inst;
        }
    }


    public void Initialize()
    {
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
}
