using System;

namespace Seldalio.Campus.Protocol
{
    /// <summary>
    /// Field kinds for data entry; values follow declaration order, from String = 0.
    /// </summary>
    public enum eType
    {
        String,      //字符串
	    LString,     //长字符串
	    Integer,     //整数
	    Datetime,    //日期时间类型
	    Date,        //日期类型
	    File,        //文件类型[用于需要上传文件的数据，如头像等]
	    Binary,        //文件类型[用于客户端不需要上传文件]
	    Gather_I,    //对应类型集合--true,false,null --以逗号分开,
	    Gather_S,     //对应类型集合--自定义名称--以逗号分开,
    }
}
