/*
 * Marks classes and public static methods for NetworkModule's handler scan; the method attribute
 * stores the server message id as an int.
 */
using UnityEngine;

public class MessageHandlerClassAttribute : System.Attribute
{
	public MessageHandlerClassAttribute()
	{
	}
}

public class MessageHandlerMethodAttribute : System.Attribute
{
	public int messageId;
    
	public MessageHandlerMethodAttribute(int msgId)
	{
		this.messageId = msgId;
	}

	public MessageHandlerMethodAttribute(MessageDefinition.ENUM_SC_ msgId)
	{
        this.messageId = (int) msgId;
	}
}
