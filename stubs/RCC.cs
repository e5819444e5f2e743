// Stand-in for the car-physics asset that drives the player's car: only the members the scripts use.
using System;
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public bool canControl = true;
    public override string ToString() => canControl ? "" : "no control";
}

public class RCC_MobileButtons : MonoBehaviour
{
    public int controllerType;

    public void SetMobileController(int controller)
    {
        controllerType = controller;
        Console.WriteLine("RCC: mobile controller " + controller);
    }
    public override string ToString() => "controller " + controllerType;
}
