/*
 * Receives a contract call that returns six values at once. Nethereum fills each property from the
 * return position given by its Parameter order number, 1 through 6.
 */
using System.Numerics;
using Nethereum.Hex.HexTypes;
using Nethereum.ABI.FunctionEncoding.Attributes;

namespace Blockchain.Contracts.RPS.ContractDefinition
{
    public partial class PlayerOutputDTO : PlayerOutputDTOBase { }

    [FunctionOutput]
    public partial class PlayerOutputDTOBase : IFunctionOutputDTO 
    {
        /// <summary>
        /// The three uint256 fields come first and arrive as BigInteger. Changing any order number
        /// would make Nethereum read the wrong position.
        /// </summary>
        [Parameter("uint256", "cardtype", 1)]
        public virtual BigInteger Cardtype { get; set; }
        [Parameter("uint256", "value", 2)]
        public virtual BigInteger Value { get; set; }
        [Parameter("uint256", "free", 3)]
        public virtual BigInteger Free { get; set; }
        [Parameter("string", "image_address", 4)]
        public virtual string Image_address { get; set; }
        [Parameter("string", "ipfs_contract_link", 5)]
        public virtual string Ipfs_contract_link { get; set; }
        [Parameter("address", "sponsor", 6)]
        public virtual string Sponsor { get; set; }
    }
}
