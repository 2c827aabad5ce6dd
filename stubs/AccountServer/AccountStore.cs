// Stand-in for the account server: the accounts file and the work behind each call MCP makes.
// The file (JSON) is read on every call and written back when a call changes it, so it is the one store.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using LitJson;

namespace AccountServer
{
    public class AccountStore
    {
        readonly string file;
        readonly object gate = new object();

        public AccountStore(string file)
        {
            this.file = file;
        }

        /// <summary>Answers one call: the path's last part names it, the form holds its fields.</summary>
        public JsonData Call(string action, IDictionary<string, string> form)
        {
            lock (gate)
            {
                JsonData db = Load();
                var answer = new JsonData();
                answer.SetJsonType(JsonType.Object);

                switch (action)
                {
                    case "check_version":
                        answer["cortexVersion"] = VersionState(db, Field(form, "version"));
                        return answer;
                    case "login":
                        return Login(db, Field(form, "username"), Field(form, "password"));
                    case "server_message":
                        answer["message"] = Str(db, "serverMessage");
                        return answer;
                }

                JsonData account = ByGuid(db, Field(form, "guid"));
                switch (action)
                {
                    case "member_profile":
                        return account["profile"];
                    case "game_eula_state":
                        answer["state"] = Flag(account, "gameEulaAgreed") + "," + Flag(account, "gameDisclaimerAgreed");
                        return answer;
                    case "course_info":
                        answer["currentCourse"] = Get(account, "course");
                        answer["nextCourse"] = Get(account, "nextCourse");
                        return answer;
                    case "days_on_course":
                        answer["daysOnCourse"] = DaysOnCourse(account);
                        break;
                    case "notifications":
                        answer["notifications"] = EmptyList("notifications", account);
                        return answer;
                    case "mark_notification":
                        string id = Field(form, "id");
                        foreach (JsonData n in EmptyList("notifications", account))
                        {
                            if (Str(n, "id") == id) n["hasTripped"] = "1";
                        }
                        answer["id"] = id;
                        break;
                    case "email_log":
                        account["lastLogFile"] = Field(form, "log");
                        answer["received"] = Field(form, "log").Length;
                        break;
                    case "update_last_login":
                        account["lastLogin"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                        answer["lastLogin"] = account["lastLogin"];
                        break;
                    case "eula_agreed":
                        account["gameEulaAgreed"] = true;
                        answer["eulaAgreed"] = "1";
                        break;
                    case "disclaimer_agreed":
                        account["gameDisclaimerAgreed"] = true;
                        answer["disclaimerAgreed"] = "1";
                        break;
                    case "badges":
                        answer["badges"] = EmptyList("badges", account);
                        return answer;
                    default:
                        throw new KeyNotFoundException("no such call: " + action);
                }
                Save(db);
                return answer;
            }
        }

        /// <summary>For tests only: no call of the app reaches this. Makes the account a paid one.</summary>
        public void SetPaid(string username)
        {
            lock (gate)
            {
                JsonData db = Load();
                ByName(db, username)["hasPaid"] = "1";
                Save(db);
            }
        }

        /// <summary>"0" below the minimum version (must update), "2" below the latest (may update), else "1".</summary>
        static string VersionState(JsonData db, string version)
        {
            Version v;
            if (!Version.TryParse(version.TrimStart('v', 'V'), out v)) return "0";
            if (v < Version.Parse(Str(db, "minimumVersion"))) return "0";
            if (v < Version.Parse(Str(db, "latestVersion"))) return "2";
            return "1";
        }

        static JsonData Login(JsonData db, string username, string passwordHash)
        {
            var answer = new JsonData();
            JsonData account = null;
            foreach (JsonData a in db["accounts"])
            {
                if (string.Equals(Str(a, "username"), username, StringComparison.OrdinalIgnoreCase)) account = a;
            }

            if (account == null || !string.Equals(Str(account, "passwordHash"), passwordHash, StringComparison.OrdinalIgnoreCase))
            {
                answer["loginSuccess"] = "false";
                return answer;
            }

            string status = Str(account, "status");
            answer["loginSuccess"] = status == "active" ? "true" : status;
            foreach (string key in new[] { "guid", "firstName", "hasPaid", "isMentor", "eulaAgreed", "disclaimerAgreed", "next_product_guid" })
            {
                answer[key] = Get(account, key);
            }
            return answer;
        }

        /// <summary>Day 1 is the course's start date; an account that has none starts its course today.</summary>
        static int DaysOnCourse(JsonData account)
        {
            string start = Str(account, "startDate");
            if (start == "")
            {
                start = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                account["startDate"] = start;
            }
            DateTime startDate = DateTime.ParseExact(start, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            return (DateTime.Today - startDate).Days + 1;
        }

        JsonData Load()
        {
            return JsonMapper.ToObject(File.ReadAllText(file));
        }

        void Save(JsonData db)
        {
            var writer = new JsonWriter { PrettyPrint = true };
            db.ToJson(writer);
            File.WriteAllText(file, writer.ToString());
        }

        static JsonData ByGuid(JsonData db, string guid)
        {
            foreach (JsonData a in db["accounts"])
            {
                if (Str(a, "guid") == guid && Str(a, "status") == "active") return a;
            }
            throw new ArgumentException("unknown account");
        }

        static JsonData ByName(JsonData db, string username)
        {
            foreach (JsonData a in db["accounts"])
            {
                if (string.Equals(Str(a, "username"), username, StringComparison.OrdinalIgnoreCase)) return a;
            }
            throw new ArgumentException("unknown account");
        }

        static JsonData EmptyList(string key, JsonData owner)
        {
            if (Get(owner, key) == null)
            {
                owner[key] = new JsonData();
                owner[key].SetJsonType(JsonType.Array);
            }
            return owner[key];
        }

        static string Field(IDictionary<string, string> form, string key)
        {
            string value;
            return form.TryGetValue(key, out value) ? value : "";
        }

        static JsonData Get(JsonData data, string key)
        {
            return data.ContainsKey(key) ? data[key] : null;
        }

        static string Str(JsonData data, string key)
        {
            JsonData value = Get(data, key);
            return value == null ? "" : value.IsString ? (string)value : value.ToJson();
        }

        static string Flag(JsonData data, string key)
        {
            JsonData value = Get(data, key);
            return value != null && value.IsBoolean && (bool)value ? "1" : "0";
        }
    }
}
