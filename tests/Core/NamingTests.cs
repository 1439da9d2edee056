using Elmelia.Core.Conventions.Naming;

namespace Elmelia.Tests.Core;

public class NamingTests
{
    [Fact]
    public void DefaultFileNameMovesArticlesAndKeepsToTheLimits()
    {
        Assert.Equal("north_sea_pilot_the_ed12", DefaultFileName.GenerateDefaultFileName("The North Sea Pilot", "12"));
        Assert.Equal("the_north_sea_pilot_ed12", DefaultFileName.GenerateDefaultFileName("The North Sea Pilot", "12", false));
        Assert.Equal("one_two_three_four_five_2nd_edition", DefaultFileName.GenerateDefaultFileName("One two three four five six", "2nd Edition"));
        // Cut at the character limit, with no separator left at the end.
        Assert.Equal("abcde", DefaultFileName.GenerateDefaultFileName("Abcde fgh", null, 5, 6));
        Assert.Equal("no_title_feb_2026", DefaultFileName.GenerateDefaultFileName("!!", "Feb 2026"));
    }

    [Fact]
    public void UniqueFileNameSkipsNamesAlreadyTaken()
    {
        var directory = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllText(Path.Combine(directory, "report.pdf"), "");
        File.WriteAllText(Path.Combine(directory, "report_2.pdf"), "");

        Assert.Equal("report_3.pdf", UniqueResourceName.GenerateUniqueFileName(directory, "pdf", "report"));
        Assert.Equal(Path.Combine(directory, "other.pdf"), UniqueResourceName.GenerateUniqueFileNameAsPath(directory, ".pdf", "other"));
        Assert.Matches(@"^[^.]+\.xml$", UniqueResourceName.GenerateUniqueFileName(directory, "xml"));
    }

    [Fact]
    public void ResourceNamesRunFromThePlainNameThroughTheIndices()
    {
        var names = UniqueResourceName.GenerateResourceNames("pdf", "a").ToList();
        Assert.Equal(999, names.Count);
        Assert.Equal(new[] { "a.pdf", "a_2.pdf" }, names.Take(2));
        Assert.Equal("a_999.pdf", names.Last());

        var lists = UniqueResourceName.GenerateListOfResourceNames(new[] { "pdf", ".xml" }, "a").Take(2).ToList();
        Assert.Equal(new[] { "a.pdf", "a.xml" }, lists[0]);
        Assert.Equal(new[] { "a_2.pdf", "a_2.xml" }, lists[1]);
    }
}
