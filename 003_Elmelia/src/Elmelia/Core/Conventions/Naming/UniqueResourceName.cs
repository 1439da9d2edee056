/*
 * Produces file names that do not yet exist in a directory. GenerateResourceNames yields candidate
 * names, GenerateUniqueFileName returns the first candidate not already on disk and throws once
 * all are taken, and GenerateUniqueFileNameAsPath adds the directory. GenerateListOfResourceNames
 * advances one candidate sequence per extension in step, so each list holds the same numbered name
 * for every extension.
 */
namespace Elmelia.Core.Conventions.Naming;

public static class UniqueResourceName
{
    public const int MaxIndexToTry = 999;

    public const char IndexSeparatorChar = '_';


    public static string GenerateUniqueFileNameAsPath(string destinationDirectory, string fileExtension,
        string? baseFileName = null)
    {
        return Path.Combine(destinationDirectory,
            GenerateUniqueFileName(destinationDirectory, fileExtension, baseFileName));
    }

    public static string GenerateUniqueFileName(string destinationDirectory, string fileExtension,
        string? baseFileName = null)
    {
        foreach (var rn in GenerateResourceNames(fileExtension, baseFileName))
            if (!File.Exists(Path.Combine(destinationDirectory, rn)))
                return rn;

        throw new Exception("Unable to generate a unique file name");
    }

    public static IEnumerable<string> GenerateResourceNames(string fileExtension, string? baseFileName = null)
    {
        // "txt" becomes ".txt". An extension that already starts with a dot is kept as it is.
        if (!fileExtension.StartsWith("."))
            fileExtension = "." + fileExtension;

        if (string.IsNullOrEmpty(baseFileName))
        {
            // Only one random candidate is produced. Removing the dot from the 8.3-style random
            // name leaves eleven characters.
            yield return Path.GetRandomFileName().Replace(".", "") + fileExtension;
        }
        else
        {
            yield return baseFileName + fileExtension;

            // With base "report" and ".pdf" the candidates are "report.pdf", then "report_2.pdf"
            // through "report_999.pdf", 999 names in all.
            for (var i = 2; i <= MaxIndexToTry; i++)
                yield return baseFileName + IndexSeparatorChar + i.ToString("D") + fileExtension;
        }
    }

    public static IEnumerable<List<string>> GenerateListOfResourceNames(
        IEnumerable<string> fileExtensions,
        string baseFileName)
    {
        var fileNameEnumerators = fileExtensions.Select(fe => GenerateResourceNames(fe, baseFileName).GetEnumerator())
            .ToList();

        // This loop never ends, so the caller must stop enumerating. Because every sequence has
        // the same length, each list is either complete or, once the sequences run out, empty.
        while (true)
        {
            var l = new List<string>();

            foreach (var e in fileNameEnumerators)
            {
                if (!e.MoveNext())
                    break;

                l.Add(e.Current);
            }

            yield return l;
        }
    }
}
