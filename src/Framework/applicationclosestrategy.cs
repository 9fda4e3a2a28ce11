using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using IXVEVO.CSI.Contracts;

namespace IXVEVO.CSI.Shell.Framework
{
    /// <summary>
    /// Asks the extensions one by one whether they can close and stops at the first that refuses;
    /// the close can occur only when all agreed, and the result holds those that agreed.
    /// </summary>
    public class ApplicationCloseStrategy : ICloseStrategy<IExtension>
    {
        public async Task<ICloseResult<IExtension>> ExecuteAsync(IEnumerable<IExtension> toClose,
            CancellationToken cancellationToken = default)
        {
            var closable = new List<IExtension>();
            foreach (var extension in toClose)
            {
                if (!await extension.CanCloseAsync(cancellationToken))
                {
                    return new CloseResult<IExtension>(false, closable);
                }
                closable.Add(extension);
            }
            return new CloseResult<IExtension>(true, closable);
        }
    }
}
