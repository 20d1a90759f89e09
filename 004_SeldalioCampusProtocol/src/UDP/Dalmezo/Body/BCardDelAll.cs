/*
 * Message body with a single DeleteAll field; its get and set both go through the Property object
 * built in the constructor.
 */
namespace Seldalio.Campus.Protocol.UDP.Dalmezo.Body
{
    public class BCardDelAll : IBase
    {

        #region 属性定义
        /// <summary>
        /// Integer ：1 是否有效1：有效0：无效
        /// </summary>
        private Property _DeleteAll;
        public string DeleteAll
        {
            get
            {
                return _DeleteAll.Value;
            }
            set
            {
                _DeleteAll.Value = value;
            }
        }
        #endregion
        public BCardDelAll()
        {
            // Created here so the DeleteAll accessors never meet a null backing property.
            _DeleteAll = new Property(1, eType.Integer, 1);
        }
    }
}
