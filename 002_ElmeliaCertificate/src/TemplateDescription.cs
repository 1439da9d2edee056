/*
 * Parsed from the template zip's Description.json; FirstPage describes page one, FollowingPage
 * each added page.
 */
using System.Text.Json;

namespace Elmelia.Certificate
{
    public class TemplateDescription
    {
        public PageDescription FirstPage { get; set; }
        public PageDescription FollowingPage { get; set; }

        public static TemplateDescription FromJson(string json)
        {
            return JsonSerializer.Deserialize<TemplateDescription>(json);
        }
    }
}
