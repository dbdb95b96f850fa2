using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net.NetworkInformation;
using LiveCaptureCommons.Domain;

namespace LiveCapture.Utility
{
    public partial class UserGroupComparer : IEqualityComparer<UserGroup>
    {

    }
}
