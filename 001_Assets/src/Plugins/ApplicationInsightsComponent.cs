/*
 * Sends analytics events through delegates that other code assigns: Init starts the service, and
 * TrackEvent records an event with string properties and numeric metrics. The component counts as
 * initialized only after Init succeeds on Windows.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using UnityEngine;

public class ApplicationInsightsComponent : BaseComponentClass
{
    public static int PLUGIN_VERSION_CODE = 1;

    public static ApplicationInsightsComponent instance;

    public delegate bool WinInit();

    public static ApplicationInsightsComponent.WinInit Init;


    public static System.Action<string, Dictionary<string, string>, Dictionary<string, double>> TrackEvent;









    public override bool InicializePLuginComponent()
    {
        instance = this;

        // On other platforms, or when no Init is assigned, isPluginInicialized keeps its previous
        // value.
        if(isWindows && Init != null)
        {
            this.isPluginInicialized = Init();
        }

        return this.isPluginInicialized;
    }


    /// <summary>
    /// Events are dropped silently when there is no instance, when it is not initialized, or when
    /// TrackEvent is unset.
    /// </summary>
    public static void SendEvent(string eventName, Dictionary<string, string> properties = null, Dictionary<string, double> metrics = null)
    {
        if(instance != null && instance.isPluginInicialized)
        {
            if (TrackEvent != null)
                TrackEvent(eventName, properties, metrics);
        }
    }

    // Используйте этот код для инициализации
    void Awake()
    {

    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
