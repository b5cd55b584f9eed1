// Stands in for spine-csharp's Skeleton, Bone and Slot: the pose made from the setup data, with world transforms
// computed from the bones' local ones (the normal transform mode), the skin and the time.
using System;

namespace Spine
{
	public class Skeleton
	{
		public SkeletonData Data { get; }
		public ExposedList<Bone> Bones { get; } = new ExposedList<Bone>();
		public ExposedList<Slot> Slots { get; } = new ExposedList<Slot>();
		public ExposedList<Slot> DrawOrder { get; } = new ExposedList<Slot>();
		public Skin Skin { get; private set; }
		public float Time { get; set; }
		public float X { get; set; }
		public float Y { get; set; }
		public float ScaleX { get; set; } = 1;
		public float ScaleY { get; set; } = 1;

		public Skeleton(SkeletonData data)
		{
			Data = data;
			foreach (var boneData in data.Bones)
				Bones.Add(new Bone(boneData, this, boneData.Parent == null ? null : Bones[boneData.Parent.Index]));
			foreach (var slotData in data.Slots)
				Slots.Add(new Slot(slotData, Bones[slotData.BoneData.Index]));
			DrawOrder.AddRange(Slots);
			UpdateWorldTransform();
		}

		public void Update(float delta) { Time += delta; }

		public void UpdateWorldTransform()
		{
			// Bones are updated in list order, and each child reads its parent's freshly computed
			// matrix. Unlike spine-csharp, this runs no IK, transform or path constraints.
			foreach (var bone in Bones) bone.UpdateWorldTransform();
		}

		public void SetSkin(string skinName)
		{
			var skin = Data.FindSkin(skinName);
			if (skin == null) throw new ArgumentException("Skin not found: " + skinName, nameof(skinName));
			// spine-csharp's SetSkin also attaches the new skin's attachments to the slots,
			// whether on a first skin or on a change. Here only the skin reference is set, and no
			// slot's attachment changes.
			Skin = skin;
		}

		public void SetSlotsToSetupPose()
		{
			DrawOrder.Clear();
			DrawOrder.AddRange(Slots);
			foreach (var slot in Slots) slot.AttachmentName = slot.Data.AttachmentName;
		}
	}

	public class Bone
	{
		public BoneData Data { get; }
		public Skeleton Skeleton { get; }
		public Bone Parent { get; }
		public float X { get; set; }
		public float Y { get; set; }
		public float Rotation { get; set; }
		public float ScaleX { get; set; }
		public float ScaleY { get; set; }
		public float A { get; private set; }
		public float B { get; private set; }
		public float C { get; private set; }
		public float D { get; private set; }
		public float WorldX { get; private set; }
		public float WorldY { get; private set; }
		public float WorldScaleX { get { return (float)Math.Sqrt(A * A + C * C); } }
		public float WorldScaleY { get { return (float)Math.Sqrt(B * B + D * D); } }

		public Bone(BoneData data, Skeleton skeleton, Bone parent)
		{
			Data = data;
			Skeleton = skeleton;
			Parent = parent;
			X = data.X;
			Y = data.Y;
			Rotation = data.Rotation;
			ScaleX = data.ScaleX;
			ScaleY = data.ScaleY;
		}

		public void UpdateWorldTransform()
		{
			double r = Rotation * Math.PI / 180;
			float la = (float)Math.Cos(r) * ScaleX, lb = -(float)Math.Sin(r) * ScaleY, lc = (float)Math.Sin(r) * ScaleX, ld = (float)Math.Cos(r) * ScaleY;
			if (Parent == null)
			{
				float sx = Skeleton.ScaleX, sy = Skeleton.ScaleY;
				A = la * sx; B = lb * sx; C = lc * sy; D = ld * sy;
				WorldX = X * sx + Skeleton.X;
				WorldY = Y * sy + Skeleton.Y;
				return;
			}
			float pa = Parent.A, pb = Parent.B, pc = Parent.C, pd = Parent.D;
			WorldX = pa * X + pb * Y + Parent.WorldX;
			WorldY = pc * X + pd * Y + Parent.WorldY;
			A = pa * la + pb * lc; B = pa * lb + pb * ld;
			C = pc * la + pd * lc; D = pc * lb + pd * ld;
		}
	}

	public class Slot
	{
		public SlotData Data { get; }
		public Bone Bone { get; }
		public string AttachmentName { get; set; }

		public Slot(SlotData data, Bone bone) { Data = data; Bone = bone; AttachmentName = data.AttachmentName; }
	}
}
