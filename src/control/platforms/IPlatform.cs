/*
 * Contract for a platform service: settable guest and connection flags, its PlatformType, and
 * Minimize, Login and ShowRegister actions.
 */
using UnityEngine;
using meldenex.data;

namespace meldenex.control.platforms
{
    public interface IPlatform 
    {
        bool isGuest {get;set;}
        bool isConnected {get;set;}
        PlatformType type { get; }

        void Minimize();
        void Login();
        void ShowRegister();
    }
}
