/*
 * Base of a component that does its work in RunMethod: once when it wakes, and then every frame
 * while it is active, so that what it shows follows the state it reads.
 */
using UnityEngine;

namespace VALRABEX.Utils
{
    public abstract class RunOnState : MonoBehaviour
    {
        public void Awake()
        {
        }

        void OnEnable()
        {
            RunMethod();
        }

        void Update()
        {
            RunMethod();
        }

        public abstract void RunMethod();
    }
}
