/// <summary>
/// Only Declined, Expired, Failed and Withdrawn are tested below, and only Withdrawn leads to any
/// action.
/// </summary>
public enum ChallengeRequestState { Sent, Requested, Accepted, Started, Declined, Expired, Failed, Withdrawn }

/// <summary>
/// Outcome of a registration attempt; a taken display name is told apart from other failures.
/// </summary>
public enum GSResgisterationResponse { Succeeded, DisplayNameTaken, Failed }
