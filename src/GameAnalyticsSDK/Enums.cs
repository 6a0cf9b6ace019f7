/*
 * Enumerations used by analytics calls: progression status, resource flow direction, error
 * severity and gender, each starting with Undefined.
 */
using System;
using System.Timers;
using Timer = System.Timers.Timer;
using Uri = System.Uri;

namespace GameAnalyticsSDK
{	
	public enum GAProgressionStatus
	{
		Undefined,
		Start,
		Complete,
		Fail
	};
	
	public enum GAResourceFlowType
	{
		Undefined,
		Source,
		Sink
	}

	public enum GAErrorSeverity
	{
		Undefined,
		Debug,
		Info,
		Warning,
		Error,
		Critical
	}

	public enum GAGender
	{
		Undefined,
		male,
		female
	}
}
