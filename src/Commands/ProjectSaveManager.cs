/*
 * Wraps a remote project-storage API behind methods that list, read, create and delete a user's
 * saved projects and their lines, with the user identified by email. Most public methods build a
 * key/value dictionary that includes API_KEY and pass it to MakeApiCall. MakeApiCall URL-encodes
 * it through BuildPostData, appends a script name to BASE_URL, hands both to Helper.Sorgu and
 * rejects replies that are empty or are not a JSON object. Accepted JSON is then checked for a
 * "success" flag, or ParseProjects and ParseProjectLines turn it into UserProject and
 * UserProjectsLine lists. Failures appear as message boxes: LogError shows text tagged with the
 * operation plus the full exception, and ShowError shows one titled error dialog. Only constants
 * are stored, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Application = global::System.Windows.Application;
using MessageBox = global::System.Windows.Forms.MessageBox;

namespace Busbar_2025.Commands
{
    public class ProjectSaveManager
    {
        /// <summary>
        /// Sent as the "key" parameter in every dictionary built in this class.
        /// </summary>
        private const string API_KEY = "YOUR_API_KEY";
        /// <summary>
        /// Sent as "plugin_id" in the line requests, and compared by ParseProjects to keep only
        /// this plugin's projects.
        /// </summary>
        private const string PLUGIN_ID = "1";

        /// <summary>
        /// MakeApiCall appends a script name directly to this value, so it must end with a slash.
        /// </summary>
        private const string BASE_URL = "https://projects.example/plugin_projects/api/";

        /// <summary>
        /// Names of the API scripts, relative to BASE_URL.
        /// </summary>
        private static class Endpoints
        {
            public const string DeleteProject = "delete_project.php";
            public const string CreateLine = "create_project_line.php";
            public const string DeleteLine = "delete_project_line.php";
            public const string GetProjects = "get_user_projects.php";
            public const string GetProjectContents = "get_user_project_contents.php";
        }

        /// <summary>
        /// Result of an API call: Data on success, or a Message and an optional Exception on
        /// failure, so callers can branch on Success instead of catching exceptions.
        /// </summary>
        public class ApiResult<T>
        {
            public bool Success { get; set; }
            public string Message { get; set; }
            public T Data { get; set; }
            public Exception Exception { get; set; }

            /// <summary>
            /// Builds a success result; Message and Exception stay null.
            /// </summary>
            public static ApiResult<T> CreateSuccess(T data) => new ApiResult<T>
            {
                Success = true,
                Data = data
            };

            /// <summary>
            /// Builds a failure result; Data keeps default(T), which is null for string and false
            /// for bool.
            /// </summary>
            public static ApiResult<T> CreateError(string message, Exception ex = null) => new ApiResult<T>
            {
                Success = false,
                Message = message,
                Exception = ex
            };
        }

        /// <summary>
        /// Deletes a project by id and returns true only when the server's JSON has "success" equal
        /// to true. Every failure is reported through LogError and returns false instead of
        /// throwing.
        /// </summary>
        public bool DeleteProject(string email, string projectId)
        {
            try
            {
                // Whitespace-only values count as missing, so " " is rejected before any request
                // is sent.
                if (string.IsNullOrWhiteSpace(email) || string.IsNullOrWhiteSpace(projectId))
                {
                    LogError("DeleteProject", "Email and project ID are required");
                    return false;
                }

                // This request sends no plugin_id, unlike the line requests.
                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    { "key", API_KEY },
                    { "email", email },
                    { "project_id", projectId }
                };

                ApiResult<string> result = MakeApiCall("delete_project.php", parameters);
                
                if (!result.Success)
                {
                    LogError("DeleteProject", result.Message, result.Exception);
                    return false;
                }

                // MakeApiCall has already confirmed that Data parses as a JSON object.
                JObject response = JObject.Parse(result.Data);
                // Comparing the nullable result with true makes a missing "success" key count as
                // failure.
                bool success = response["success"]?.Value<bool>() == true;
                
                if (!success)
                {
                    // Uses a fixed text when the server sends no "message".
                    string errorMessage = response["message"]?.ToString() ?? "Unknown error occurred";
                    LogError("DeleteProject", $"API returned error: {errorMessage}");
                }

                return success;
            }
            catch (Exception ex)
            {
                LogError("DeleteProject", ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// Creates a line under the project named projectName and sends the line content with it.
        /// It builds its own parameter string and calls Helper.Sorgu directly, so the empty-reply
        /// check and JSON parsing happen here instead of in MakeApiCall.
        /// </summary>
        public bool CreateLine(string email, string projectName, string lineName, string lineContent)
        {
            try
            {
                // Each caller-supplied value is URL-encoded, so an & or = inside the line content
                // cannot split the parameter string. The key and plugin id are inserted as literal
                // text.
                string text = Helper.Sorgu("https://projects.example/plugin_projects/api/create_project_line.php", "key=YOUR_API_KEY&email=" + WebUtility.UrlEncode(email) + "&plugin_id=1&projectName=" + WebUtility.UrlEncode(projectName) + "&line_name=" + WebUtility.UrlEncode(lineName) + "&lineContent=" + WebUtility.UrlEncode(lineContent));
                if (string.IsNullOrEmpty(text))
                {
                    ShowError("Create Line Error", "Empty response from server");
                    return false;
                }

                JObject response = JObject.Parse(text);
                // Only an explicit false counts as failure. A reply without a "success" key counts
                // as created, which is the opposite of DeleteProject, where a missing key means
                // failure.
                if (response["success"]?.Value<bool>() == false)
                {
                    ShowError("Create Line Error", response["message"]?.ToString() ?? "Unknown error occurred");
                    return false;
                }
                return true;
            }
            catch (System.Exception exception)
            {
                // Logging and then showing the same exception produces up to three message boxes:
                // two from LogError and one from ShowError.
                LogError("CreateLine", exception.Message, exception);
                ShowError("Create Line Error", exception.Message, exception);
                return false;
            }
        }

        /// <summary>
        /// Deletes a line identified by project name, optional project number and line name. It
        /// returns nothing, and it only reports failed input checks and thrown exceptions to the
        /// user.
        /// </summary>
        public void DeleteLine(string email, string projectName, string lineName, string projectNumber)
        {
            try
            {
                // The email is checked separately from the names so that the dialog says which
                // input is missing.
                if (string.IsNullOrWhiteSpace(email))
                {
                    ShowError("Delete Line Error", "Email is required");
                    return;
                }

                if (string.IsNullOrWhiteSpace(projectName) || string.IsNullOrWhiteSpace(lineName))
                {
                    ShowError("Delete Line Error", "Project name and line name are required");
                    return;
                }

                // A null project number is sent as an empty value. BuildPostData drops only null
                // values, so this key is still sent.
                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    { "key", API_KEY },
                    { "email", email },
                    { "plugin_id", PLUGIN_ID },
                    { "project_name", projectName },
                    { "project_number", projectNumber ?? "" },
                    { "line_name", lineName }
                };

                ApiResult<string> result = MakeApiCall("delete_project_line.php", parameters);
            }
            catch (Exception exception)
            {
                LogError("DeleteLine", exception.Message, exception);
                ShowError("Delete Line Error", exception.Message, exception);
            }
        }

        /// <summary>
        /// Fetches the user's projects. Every failure shows an error and returns an empty list, so
        /// an empty result alone does not tell "no projects" apart from a failed call.
        /// </summary>
        public List<UserProject> GetProjects(string email)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(email))
                {
                    ShowError("Get Projects Error", "Email is required");
                    return new List<UserProject>();
                }

                // No plugin_id is sent; ParseProjects does the filtering to this plugin.
                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    { "key", API_KEY },
                    { "email", email }
                };

                ApiResult<string> result = MakeApiCall("get_user_projects.php", parameters);
                
                if (!result.Success)
                {
                    ShowError("Get Projects Error", result.Message, result.Exception);
                    return new List<UserProject>();
                }

                // Data is the raw JSON text that MakeApiCall already checked.
                return ParseProjects(result.Data);
            }
            catch (Exception exception)
            {
                LogError("GetProjects", exception.Message, exception);
                ShowError("Get Projects Error", exception.Message, exception);
                return new List<UserProject>();
            }
        }

        /// <summary>
        /// Fetches the lines of one project by name. Like GetProjects, it returns an empty list on
        /// any failure.
        /// </summary>
        public List<UserProjectsLine> GetLines(string email, string projectName)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(email))
                {
                    ShowError("Get Lines Error", "Email is required");
                    return new List<UserProjectsLine>();
                }

                if (string.IsNullOrWhiteSpace(projectName))
                {
                    ShowError("Get Lines Error", "Project name is required");
                    return new List<UserProjectsLine>();
                }

                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    { "key", API_KEY },
                    { "email", email },
                    { "plugin_id", PLUGIN_ID },
                    { "project_name", projectName }
                };

                ApiResult<string> result = MakeApiCall("get_user_project_contents.php", parameters);
                
                if (!result.Success)
                {
                    ShowError("Get Lines Error", result.Message, result.Exception);
                    return new List<UserProjectsLine>();
                }

                return ParseProjectLines(result.Data);
            }
            catch (Exception exception)
            {
                LogError("GetLines", exception.Message, exception);
                ShowError("Get Lines Error", exception.Message, exception);
                return new List<UserProjectsLine>();
            }
        }

        /// <summary>
        /// Sends the same request as DeleteProject but returns an ApiResult and shows no dialog of
        /// its own, so the caller decides how to report failures. Only caught exceptions also go
        /// through LogError.
        /// </summary>
        public ApiResult<bool> DeleteProjectWithResult(string email, string projectId)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(email) || string.IsNullOrWhiteSpace(projectId))
                {
                    return ApiResult<bool>.CreateError("Email and project ID are required");
                }

                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    { "key", API_KEY },
                    { "email", email },
                    { "project_id", projectId }
                };

                ApiResult<string> result = MakeApiCall("delete_project.php", parameters);
                
                if (!result.Success)
                {
                    return ApiResult<bool>.CreateError(result.Message, result.Exception);
                }

                JObject response = JObject.Parse(result.Data);
                bool success = response["success"]?.Value<bool>() == true;
                // Read before the branch but used only when success is false; a missing message
                // becomes "Unknown response".
                string message = response["message"]?.ToString() ?? "Unknown response";

                return success 
                    ? ApiResult<bool>.CreateSuccess(true)
                    : ApiResult<bool>.CreateError(message);
            }
            catch (Exception ex)
            {
                LogError("DeleteProjectWithResult", ex.Message, ex);
                // The exception stays attached to the result so that callers can inspect it.
                return ApiResult<bool>.CreateError($"Error deleting project: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Sends a request and accepts the reply only if it is non-empty and parses as a JSON
        /// object. Exceptions from building or sending the request come back as a failed result
        /// with the exception attached, not as a throw.
        /// </summary>
        private ApiResult<string> MakeApiCall(string endpoint, Dictionary<string, string> parameters)
        {
            try
            {
                string url = BASE_URL + endpoint;
                string postData = BuildPostData(parameters);
                
                string response = Helper.Sorgu(url, postData);
                
                if (string.IsNullOrEmpty(response))
                {
                    return ApiResult<string>.CreateError("Empty response from server");
                }

                // Validate JSON response
                try
                {
                    // JObject.Parse also rejects a top-level JSON array, so a reply such as []
                    // fails here as well as non-JSON text.
                    JObject.Parse(response);
                }
                catch (Exception ex)
                {
                    // Only the parse error's message is kept; the exception itself is not
                    // attached.
                    return ApiResult<string>.CreateError($"Invalid JSON response: {ex.Message}");
                }

                return ApiResult<string>.CreateSuccess(response);
            }
            catch (Exception ex)
            {
                return ApiResult<string>.CreateError($"API call failed: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Joins the pairs as URL-encoded name=value text: {key: "a b", email: "x@y"} becomes
        /// "key=a+b&amp;email=x%40y". A null or empty dictionary gives "". Null values are dropped,
        /// while empty strings are kept as "name=".
        /// </summary>
        private string BuildPostData(Dictionary<string, string> parameters)
        {
            if (parameters == null || !parameters.Any())
                return string.Empty;

            var encodedParams = parameters
                .Where(kvp => kvp.Value != null)
                .Select(kvp => $"{WebUtility.UrlEncode(kvp.Key)}={WebUtility.UrlEncode(kvp.Value)}");

            return string.Join("&", encodedParams);
        }

        /// <summary>
        /// Turns the "Projects" array into UserProject objects, keeping only items whose plugin_id
        /// text equals PLUGIN_ID. A missing array or unparsable JSON gives an empty list. An item
        /// that throws is logged and skipped, so the remaining items still load.
        /// </summary>
        private List<UserProject> ParseProjects(string jsonResponse)
        {
            var projects = new List<UserProject>();

            try
            {
                JObject response = JObject.Parse(jsonResponse);
                // The JObject indexer is case-sensitive and returns null for a missing key, which
                // the check below handles.
                IEnumerable<JToken> projectsArray = response["Projects"];

                if (projectsArray != null)
                {
                    foreach (JToken item in projectsArray)
                    {
                        try
                        {
                            var pluginId = item["plugin_id"]?.ToString();
                            // Compares text, so a JSON number 1 and a JSON string "1" both match,
                            // because the token's ToString gives "1" for either.
                            if (pluginId == PLUGIN_ID)
                            {
                                UserProject project = new UserProject
                                {
                                    Id = GetSafeString(item, "id"),
                                    Number = GetSafeString(item, "project_number"),
                                    Name = GetSafeString(item, "project_name"),
                                    Description = GetSafeString(item, "project_description"),
                                    CreatedDate = GetSafeString(item, "created_at"),
                                    UpdatedDate = GetSafeString(item, "updated_at")
                                };

                                projects.Add(project);
                            }
                        }
                        catch (Exception ex)
                        {
                            LogError("ParseProjects - Item parsing", ex.Message, ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError("ParseProjects", ex.Message, ex);
            }

            return projects;
        }

        /// <summary>
        /// Uses the same pattern as ParseProjects but reads the "Project_Contents" key and keeps
        /// every item, with no plugin filter.
        /// </summary>
        private List<UserProjectsLine> ParseProjectLines(string jsonResponse)
        {
            var lines = new List<UserProjectsLine>();

            try
            {
                JObject response = JObject.Parse(jsonResponse);
                IEnumerable<JToken> linesArray = response["Project_Contents"];

                if (linesArray != null)
                {
                    foreach (JToken item in linesArray)
                    {
                        try
                        {
                            UserProjectsLine line = new UserProjectsLine
                            {
                                Id = GetSafeString(item, "id"),
                                ProjectId = GetSafeString(item, "project_id"),
                                LineName = GetSafeString(item, "line_name"),
                                Content = GetSafeString(item, "line_content"),
                                CreatedDate = GetSafeString(item, "created_at"),
                                UpdatedDate = GetSafeString(item, "updated_at")
                            };

                            lines.Add(line);
                        }
                        catch (Exception ex)
                        {
                            LogError("ParseProjectLines - Item parsing", ex.Message, ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError("ParseProjectLines", ex.Message, ex);
            }

            return lines;
        }

        /// <summary>
        /// Reads a field as text and returns "" for a missing key. The catch also returns "" when
        /// the token cannot be indexed by name, for example a plain value, so one bad item does not
        /// stop the parse.
        /// </summary>
        private string GetSafeString(JToken token, string key)
        {
            try
            {
                return token[key]?.ToString() ?? "";
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Reports to the user through message boxes: first the operation and message, then, when
        /// ex is given, the full exception text including its stack trace.
        /// </summary>
        private void LogError(string operation, string message, Exception ex = null)
        {
            MessageBox.Show($"ProjectSaveManager.{operation}: {message}");
            
            if (ex != null)
            {
                MessageBox.Show($"Exception: {ex}");
            }
        }

        private void ShowError(string title, string message, Exception ex = null)
        {
            string fullMessage = message;
            // The exception's message is appended only when it differs from message, so passing
            // ex.Message together with ex does not show it twice.
            if (ex != null && ex.Message != message)
            {
                fullMessage += $"\n\nDetails: {ex.Message}";
            }
            
            System.Windows.Forms.MessageBox.Show(fullMessage, title, 
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
