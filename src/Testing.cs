/*
 * Component whose Start method is empty, so attaching it does nothing.
 */
using UnityEngine;

public class Testing : MonoBehaviour
{

    void Start()
    {

    }

}
