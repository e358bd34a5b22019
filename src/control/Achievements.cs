using meldenex.data;
using GameSparks.Api.Requests;
using UnityEngine;
using meldenex.network;

namespace meldenex.control
{
    /// <summary>
    /// Empty class with no members.
    /// </summary>
    public class Achievements{
        public Achievements(){}
    }
}
