// Stand-in for the Twitter kit (TwitterKit.Unity), a sign-in and posting service that is not
// rebuilt: log-in and compose succeed unless the host or a test sets failure or cancel, and the
// last composed post stays readable.
using System;

namespace TwitterKit.Unity
{
    public sealed class TwitterSession { }

    public sealed class TwitterError { public string message; }

    public enum ComposeOutcome { Success, Failure, Cancel }

    public static class Twitter
    {
        public static bool LogInFails;
        public static ComposeOutcome NextComposeOutcome;
        public static string Email;
        public static string LastText;
        public static string[] LastHashtags;
        public static string LastImageUri;
        private static int s_TweetCount;

        public static TwitterSession Session { get; private set; }

        /// <summary>
        /// Init does nothing in this stub, and LogIn works without calling it first.
        /// </summary>
        public static void Init() { }

        public static void LogIn(Action<TwitterSession> success, Action<TwitterError> failure)
        {
            if (LogInFails) { failure(new TwitterError { message = "log-in failed" }); return; }
            Session = new TwitterSession();
            success(Session);
        }

        public static void RequestEmail(TwitterSession session, Action<string> success, Action<TwitterError> failure)
        {
            if (Email == null) failure(new TwitterError { message = "no e-mail address" }); else success(Email);
        }

        public static void Compose(TwitterSession session, string imageUri, string text, string[] hashtags, Action<string> success, Action<TwitterError> failure, Action cancel)
        {
            LastImageUri = imageUri;
            LastText = text;
            LastHashtags = hashtags;
            switch (NextComposeOutcome)
            {
                case ComposeOutcome.Failure: failure(new TwitterError { message = "post failed" }); break;
                case ComposeOutcome.Cancel: cancel(); break;
                // Success passes post ids that count up from 1, so the first post in a run is "1",
                // the second "2".
                default: success((++s_TweetCount).ToString()); break;
            }
        }
    }
}
