/*
 * Declares the user-report platform kinds, marked Serializable, and the stages of a user report.
 */
using System;

[Serializable]
public enum UserReportingPlatformType
{
    Default,
    Async
}

public enum UserReportingState
{
    Idle,
    CreatingUserReport,
    ShowingForm,
    SubmittingForm
}
