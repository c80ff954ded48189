/*
 * Produces a random setup code in the form ddd-dd-ddd from three cryptographically random groups,
 * and draws again whenever the result is on the list of disallowed codes.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace ZalraNor.Driver.Pairing;

internal class SetupCode
{
    public static string GenerateSetupCode()
    {
        // The upper bound of GetInt32 is exclusive, so the groups range from 100 to 998 and from
        // 10 to 98, and no group has a leading zero.
        int firstGroup = RandomNumberGenerator.GetInt32(100, 999);
        int middleGroup = RandomNumberGenerator.GetInt32(10, 99);
        int lastGroup = RandomNumberGenerator.GetInt32(100, 999);
        string setupCode = $"{firstGroup.ToString()}-{middleGroup.ToString()}-{lastGroup.ToString()}";
        if (InvalidSetupCodes.Contains(setupCode))
        {
            return GenerateSetupCode();
        }
        return setupCode;
    }
    #region Static Data

    private static readonly List<string> InvalidSetupCodes = new List<string>
    {
        "000-00-000",
        "111-11-111",
        "222-22-222",
        "333-33-333",
        "444-44-444",
        "555-55-555",
        "666-66-666",
        "777-77-777",
        "888-88-888",
        "999-99-999",
        "123-45-678",
        "876-54-321"
    };

    #endregion Static Data
}
