/*
 * Record of one stacked screen, holding its saved data, config and back-button callback.
 */
using UnityEngine;
using System;

namespace aldetor
{
    public class ScreenStackEntry
    {

        public IScreen screen;
        public SerializableData serializedData;
        public object config;
        public Action backButtonCallback;
    }

}
