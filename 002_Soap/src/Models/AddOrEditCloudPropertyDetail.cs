/*
 * Describes a request to add or edit a cloud property: which property, and whether to modify its
 * content, its name, or all of it. RenameAsOneTimeMapping is the only property without a
 * JsonProperty name. None of the properties raise change notifications.
 */
namespace Soap.Models;

public class AddOrEditCloudPropertyDetail
{
	public bool RenameAsOneTimeMapping { get; set; }

	public override string ToString()
	{
		// The ?. yields an empty name when CloudProperty is null, and null flags print as empty.
		// For example, with only ModifyName true the result is "CloudProp: , Full: , Name: True,
		// Content: ".
		return $"CloudProp: {CloudProperty?.PropertyBasicInfo.PropertyName}, Full: {ModifyFull}, Name: {ModifyName}, Content: {ModifyContent}";
	}

	public AddOrEditCloudPropertyDetail()
	{
	}

	public AddOrEditCloudPropertyDetail(CloudProperty cloudProperty = null, bool? modifyContent = null, bool? modifyName = null, bool? modifyFull = null)
	{
		CloudProperty = cloudProperty;
		ModifyContent = modifyContent;
		ModifyName = modifyName;
		ModifyFull = modifyFull;
	}

	[Newtonsoft.Json.JsonProperty(PropertyName = "CloudProperty")]
	public CloudProperty CloudProperty { get; set; }

	[Newtonsoft.Json.JsonProperty(PropertyName = "ModifyContent")]
	public bool? ModifyContent { get; set; }

	[Newtonsoft.Json.JsonProperty(PropertyName = "ModifyName")]
	public bool? ModifyName { get; set; }

	[Newtonsoft.Json.JsonProperty(PropertyName = "ModifyFull")]
	public bool? ModifyFull { get; set; }
}
