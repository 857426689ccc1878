/*
 * Reward record: attachment type, count, object id and step.
 */
using System;

[Serializable]
public class DailyReward : BaseC
{
	public EmailsS.AttachmentType	type;
	public int						count;
	public int						objectId;
	public int						step;
}
