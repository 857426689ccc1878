// Stand-in for the game's server: the routes that the game's RestIO calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// Route name ("Controller/Action", case-insensitive) → what it answers. Every answer is made
    /// from what was sent or stored.
    /// </summary>
    public static class RouteTable
    {
        /// <summary>
        /// Other route files add theirs with a Register(routes) of their own, called at the end.
        /// </summary>
        public static Dictionary<string, Func<Request, object>> Build()
        {
            Dictionary<string, Func<Request, object>> routes = new Dictionary<string, Func<Request, object>>(StringComparer.OrdinalIgnoreCase)
            {
                // Sign-in and profile
                ["Versions/GetVersion"] = r => r.Server.Version,
                ["token"] = Token,
                ["Account/Register"] = Register,
                ["profil/CreateProfil"] = CreateProfil,
                ["profil/RestoreProfil"] = RestoreProfil,
                ["profil/GetProfil"] = r => r.Store.Profile(r.InputId),
                ["Profil/UpdateProfil"] = UpdateProfil,
                ["Devices/CreateDevice"] = CreateDevice,
                ["Time/GetTime"] = r => DateTime.UtcNow,

                // Per-player data sets: GET with the user id answers the player's set (a JSON
                // array, empty at first); the writes store into it (Store.Save) and answer what was
                // stored.
                ["UserPassiveBonus/GetPassiveBonus"] = r => r.Store.Set(r.InputId, "passivebonus"),
                ["UserPassiveBonus/AddOrUpdate"] = r => SaveBonus(r, (JObject)r.Input),
                ["UserPassiveBonus/AddOrUpdateSeveral"] = r => r.Input.Select(b => SaveBonus(r, (JObject)b)).ToArray(),
                ["Emails/GetEmails"] = GetEmails,
                ["Emails/SendEmail"] = r => SendEmail(r, (JObject)r.Input),
                ["Emails/SendEmails"] = r => r.Input.Select(m => SendEmail(r, (JObject)m)).ToArray(),
                ["Emails/DeleteEmail"] = DeleteEmail,
            };
            DataRoutes.Register(routes);
            HubRoutes.Register(routes);
            PhotonRoutes.Register(routes);
            FriendRoutes.Register(routes);
            BossRoutes.Register(routes);
            return routes;
        }

        /// <summary>
        /// Form grant_type=password, username (email or nickname), password.
        /// </summary>
        private static object Token(Request r)
        {
            string name = r.Form?["username"];
            JObject profil = r.Store.FindProfile(name);
            Account account = profil == null ? null : r.Store.Accounts.FirstOrDefault(a => a.UserId == (int)profil["id"]);
            if (r.Form?["grant_type"] != "password" || account == null || account.Password != r.Form["password"])
            {
                throw ServerError.Auth("The user name or password is incorrect.");
            }
            return new { access_token = r.Store.NewToken(account.UserId), token_type = "bearer", expires_in = Store.TokenLifetime };
        }

        /// <summary>
        /// Input {NickName, Email, Password, ConfirmPassword}; answers the new profile.
        /// </summary>
        private static object Register(Request r)
        {
            string email = (string)r.Input["Email"];
            string nickName = (string)r.Input["NickName"];
            if (r.Store.Accounts.Any(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase)))
            {
                throw ServerError.Exist("This email is already used.");
            }
            if (r.Store.FindProfile(nickName) != null)
            {
                throw ServerError.Exist("This nickname is already used.");
            }
            if ((string)r.Input["Password"] != (string)r.Input["ConfirmPassword"])
            {
                throw ServerError.Auth("The password and its confirmation differ.");
            }
            JObject profil = r.Store.NewProfile(nickName, null);
            r.Store.Accounts.Add(new Account { Email = email, Password = (string)r.Input["Password"], UserId = (int)profil["id"] });
            return profil;
        }

        /// <summary>
        /// The older sign-up: input ProfilS {name, tokenid}; answers the new profile.
        /// </summary>
        private static object CreateProfil(Request r)
        {
            string name = (string)r.Input["name"];
            if (r.Store.FindProfile(name) != null)
            {
                throw ServerError.Exist("This nickname is already used.");
            }
            return r.Store.NewProfile(name, (string)r.Input["tokenid"]);
        }

        /// <summary>
        /// Input ProfilS {name: the email or nickname}; needs a valid bearer token.
        /// </summary>
        private static object RestoreProfil(Request r)
        {
            if (r.TokenUserId == 0)
            {
                throw new ServerError("Auth", 401, "Authorization has been denied for this request.");
            }
            string name = (string)r.Input["name"];
            JObject profil = r.Store.FindProfile(name);
            if (profil == null)
            {
                throw ServerError.NotExist("No profile named " + name);
            }
            return profil;
        }

        /// <summary>
        /// Input: the profile's id and the fields to change; answers the stored profile.
        /// </summary>
        private static object UpdateProfil(Request r)
        {
            JObject profil = r.Store.Profile((int)r.Input["id"]);
            profil.Merge(r.Input, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace, MergeNullValueHandling = MergeNullValueHandling.Merge });
            return profil;
        }

        /// <summary>
        /// Input DeviceS {userId, gcmId}; answers the player's profile.
        /// </summary>
        private static object CreateDevice(Request r)
        {
            int userId = (int)r.Input["userId"];
            JObject profil = r.Store.Profile(userId);
            r.Store.Devices[userId] = (JObject)r.Input;
            return profil;
        }

        /// <summary>
        /// One entry per bonus kind: an entry with the same passiveBonusId is replaced.
        /// </summary>
        private static JObject SaveBonus(Request r, JObject bonus)
        {
            return r.Store.Save((int)bonus["userId"], "passivebonus", bonus, "passiveBonusId");
        }

        /// <summary>
        /// The mail goes into its destination player's "emails" set, with a new id and the server's
        /// date; one sent without a later expiration expires in MailDays days.
        /// </summary>
        private static JObject SendEmail(Request r, JObject mail)
        {
            int destination = (int)mail["destinationId"];
            r.Store.Profile(destination);
            mail["id"] = -1;
            mail["currentDate"] = DateTime.UtcNow;
            if (mail["expiration"] == null || (DateTime)mail["expiration"] <= DateTime.UtcNow)
            {
                mail["expiration"] = DateTime.UtcNow.AddDays(MailDays);
            }
            FriendRoutes.GiftSent(r, mail);
            return r.Store.Save(destination, "emails", mail);
        }

        public const int MailDays = 7;

        /// <summary>
        /// The player's mail, each with the server's date now (currentDate).
        /// </summary>
        private static object GetEmails(Request r)
        {
            List<JObject> mails = r.Store.Set(r.InputId, "emails");
            mails.ForEach(m => m["currentDate"] = DateTime.UtcNow);
            return mails;
        }

        /// <summary>
        /// Input EmailsS; removes the mail with its id from its destination's set and answers it.
        /// </summary>
        private static object DeleteEmail(Request r)
        {
            List<JObject> mails = r.Store.Set((int)r.Input["destinationId"], "emails");
            JObject mail = mails.FirstOrDefault(m => (int)m["id"] == (int)r.Input["id"]);
            if (mail == null)
            {
                throw ServerError.NotExist("No mail with id " + r.Input["id"]);
            }
            mails.Remove(mail);
            return mail;
        }
    }
}
