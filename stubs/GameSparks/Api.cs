// Stands in for the GameSparks SDK's requests, responses and messages (GameSparks.Api), answered by the in-process backend.
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public class GSResponse
    {
        public bool HasErrors { get; internal set; }
    }

    public class AuthenticationResponse : GSResponse
    {
        public string UserId { get; internal set; }
        public string DisplayName { get; internal set; }
    }

    public class ListGameFriendsResponse : GSResponse
    {
        public List<GSPlayer> Friends { get; internal set; }
    }

    public class CreateChallengeResponse : GSResponse
    {
        public string ChallengeInstanceId { get; internal set; }
    }
}

namespace GameSparks.Api.Messages
{
    public class GSMessage<T> where T : GSMessage<T>
    {
        public static Action<T> Listener;
        public GSChallenge Challenge { get; internal set; }
        public GSData ScriptData { get; internal set; }
    }

    public class MatchFoundMessage : GSMessage<MatchFoundMessage>
    {
        public List<GSPlayer> Participants { get; internal set; }
    }

    public class MatchNotFoundMessage : GSMessage<MatchNotFoundMessage> { }
    public class ChallengeIssuedMessage : GSMessage<ChallengeIssuedMessage> { }
    public class ChallengeAcceptedMessage : GSMessage<ChallengeAcceptedMessage> { }
    public class ChallengeStartedMessage : GSMessage<ChallengeStartedMessage> { }
    public class ChallengeExpiredMessage : GSMessage<ChallengeExpiredMessage> { }
    public class ChallengeWithdrawnMessage : GSMessage<ChallengeWithdrawnMessage> { }
    public class ChallengeTurnTakenMessage : GSMessage<ChallengeTurnTakenMessage> { }
    public class ChallengeWonMessage : GSMessage<ChallengeWonMessage> { }
    public class ChallengeLostMessage : GSMessage<ChallengeLostMessage> { }
    public class ChallengeDrawnMessage : GSMessage<ChallengeDrawnMessage> { }

    public class ChallengeDeclinedMessage : GSMessage<ChallengeDeclinedMessage>
    {
        public string Message { get; internal set; }
    }
}

namespace GameSparks.Api.Requests
{
    using GameSparks.Api.Messages;
    using GameSparks.Api.Responses;

    public abstract class GSRequest<TResponse> where TResponse : GSResponse, new()
    {
        protected float delay = Backend.Reply;

        /// <summary>The backend handles the request at once and answers a moment later, before the messages it causes; with errors when it is not connected or refuses.</summary>
        public void Send(Action<TResponse> callback)
        {
            var response = new TResponse();
            Backend.Later(delay, () => callback?.Invoke(response));
            response.HasErrors = !GS.Available || !Handle(response);
        }

        internal abstract bool Handle(TResponse response);
    }

    public class DeviceAuthenticationRequest : GSRequest<AuthenticationResponse>
    {
        internal override bool Handle(AuthenticationResponse response)
        {
            response.UserId = Backend.Me.Id;
            response.DisplayName = Backend.Me.DisplayName;
            Backend.SignedIn();
            return true;
        }
    }

    /// <summary>Signs in the same local player as the device, given a token.</summary>
    public class FacebookConnectRequest : DeviceAuthenticationRequest
    {
        string accessToken;

        public FacebookConnectRequest SetAccessToken(string value) { accessToken = value; return this; }

        internal override bool Handle(AuthenticationResponse response)
        {
            // The token is never checked with Facebook, only required to be non-empty, and
            // base.Handle has already signed the local player in before that check.
            return base.Handle(response) && !string.IsNullOrEmpty(accessToken);
        }
    }

    public class ListGameFriendsRequest : GSRequest<ListGameFriendsResponse>
    {
        internal override bool Handle(ListGameFriendsResponse response)
        {
            // Every player in the backend's list comes back, not just the player's friends.
            response.Friends = Backend.Players.ToList();
            return true;
        }
    }

    public class MatchmakingRequest : GSRequest<GSResponse>
    {
        string action;

        /// <summary>"cancel" stops the search at once; the backend confirms it when its current round is over.</summary>
        public MatchmakingRequest SetAction(string value)
        {
            action = value;
            delay = Backend.Moment / 2;
            return this;
        }

        internal override bool Handle(GSResponse response)
        {
            int search = ++Backend.searches;
            if (action == "cancel") return true;
            Backend.Later(Backend.Moment, () =>
            {
                if (search != Backend.searches) return;
                // The match is the first online player in the list; skill and match settings play
                // no part.
                var found = Backend.Players.FirstOrDefault(p => p.Online == true);
                if (found == null) Backend.Send(new MatchNotFoundMessage());
                else Backend.Send(new MatchFoundMessage { Participants = new List<GSPlayer> { Backend.Me, found } });
            });
            return true;
        }
    }

    public class CreateChallengeRequest : GSRequest<CreateChallengeResponse>
    {
        List<string> users;
        GSData data;

        public CreateChallengeRequest SetUsersToChallenge(List<string> value) { users = value; return this; }
        public CreateChallengeRequest SetScriptData(GSData value) { data = value; return this; }

        internal override bool Handle(CreateChallengeResponse response)
        {
            // Only the first id is challenged, and an id not in the list fails the request.
            var p = Backend.Players.FirstOrDefault(x => x.Id == users[0]);
            if (p == null) return false;
            var c = Backend.Create(Backend.Me, p, data);
            response.ChallengeInstanceId = c.ChallengeId;
            // The file's "reply", else accept when online and let it expire when offline.
            var reply = p.entry.TryGetProperty("reply", out var r) ? r.GetString() : p.Online == true ? "accept" : "none";
            if (reply != "none")
                Backend.Later(Backend.Moment, () =>
                {
                    if (Backend.Pending(c.ChallengeId, true) == null) return;
                    if (reply != "accept")
                    {
                        Backend.Decline(reply == "busy" ? "in a game" : null);
                        return;
                    }
                    Backend.Send(new ChallengeAcceptedMessage { Challenge = c });
                    Backend.Start(c);
                });
            else
                Backend.Later(Backend.Expiry, () =>
                {
                    if (Backend.Pending(c.ChallengeId, true) == null) return;
                    Backend.challenge = null;
                    Backend.Send(new ChallengeExpiredMessage { Challenge = c });
                });
            return true;
        }
    }

    public abstract class ChallengeRequest<TRequest> : GSRequest<GSResponse> where TRequest : ChallengeRequest<TRequest>
    {
        protected string id;

        public TRequest SetChallengeInstanceId(string value) { id = value; return (TRequest)this; }
    }

    public class AcceptChallengeRequest : ChallengeRequest<AcceptChallengeRequest>
    {
        internal override bool Handle(GSResponse response)
        {
            var c = Backend.Pending(id, false);
            if (c == null) return false;
            Backend.Start(c);
            return true;
        }
    }

    public class DeclineChallengeRequest : ChallengeRequest<DeclineChallengeRequest>
    {
        /// <summary>
        /// The message is ignored here, where the SDK sends it on to the challenger.
        /// </summary>
        public DeclineChallengeRequest SetMessage(string value) { return this; }

        internal override bool Handle(GSResponse response)
        {
            if (Backend.Pending(id, false) == null) return false;
            Backend.challenge = null;
            return true;
        }
    }

    public class WithdrawChallengeRequest : ChallengeRequest<WithdrawChallengeRequest>
    {
        internal override bool Handle(GSResponse response)
        {
            if (Backend.Pending(id, true) == null) return false;
            Backend.challenge = null;
            return true;
        }
    }

    public class LogChallengeEventRequest : ChallengeRequest<LogChallengeEventRequest>
    {
        readonly Dictionary<string, long> attributes = new Dictionary<string, long>();

        public LogChallengeEventRequest SetEventAttribute(string name, long value) { attributes[name] = value; return this; }

        internal override bool Handle(GSResponse response)
        {
            var c = Backend.challenge;
            if (c == null || c.ChallengeId != id || !c.started || c.NextPlayer != Backend.Me.Id) return false;
            // Only the "correct" attribute is read, and a request without it throws a
            // KeyNotFoundException.
            Backend.Answered(c, attributes["correct"] == 1);
            return true;
        }
    }
}
