/*
 * Holds an inspector-editable list of arm slots, each pairing a transform with an active flag and
 * a ShooterController.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerArmsController : MonoBehaviour
{
    [SerializeField]
    public List<ArmsLocation> armsLocations = new List<ArmsLocation>();


    void SetOffSetCollider() { 
    
    }
    [System.Serializable]
    public class ArmsLocation {

        public Transform armsLocation;

        public bool isArmsActive;

        public ShooterController shooter;
    }
}
