/*
 * Declares an empty Achievements class with only a parameterless constructor.
 */
using meldenex.data;
using GameSparks.Api.Requests;
using UnityEngine;

namespace meldenex.control
{
    public class Achievements{
        public Achievements(){}
    }
}
