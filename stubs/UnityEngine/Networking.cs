// Stand-in for Unity's UnityWebRequest (UnityEngine.Networking): only the URL escaping the game
// calls, done for real; no request is ever sent.
namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        // Percent-encodes the UTF-8 bytes of the text; a space becomes '+', as in a form query.
        public static string EscapeURL(string s)
        {
            if (s == null) return null;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*')
                    sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
