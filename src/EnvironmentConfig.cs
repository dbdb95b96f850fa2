/*
 * Environment the app can be set to: local, development, demo or production.
 */
using System;

namespace LiveCapture
{
    [Serializable]
    public enum EnvironmentConfig
    {
        Local,
        Dev,
        Demo,
        Prod
    };
}
