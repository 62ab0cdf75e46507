/*
 * Receives a contract call that returns a dynamic uint256 array. Nethereum decodes it element by
 * element into a List of BigInteger, keeping the returned order.
 */
using System.Collections.Generic;
using System.Numerics;
using Nethereum.Hex.HexTypes;
using Nethereum.ABI.FunctionEncoding.Attributes;

namespace Blockchain.Contracts.RPS.ContractDefinition
{
    public partial class ReturnOwnedTokenOutputDTO : ReturnOwnedTokenOutputDTOBase { }

    [FunctionOutput]
    public partial class ReturnOwnedTokenOutputDTOBase : IFunctionOutputDTO 
    {
        [Parameter("uint256[]", "", 1)]
        public virtual List<BigInteger> ReturnValue1 { get; set; }
    }
}
