public enum FSpacerType { Horizontal, Vertical }

public enum ParticleTypes { Gravity, Linear }

public enum EmitterSpawnTypes { Point, Circle }

// StartToEnd eases from rotationStart to rotationEnd; PerSecond spins at rotatePerSecond.
public enum RotationTypes { StartToEnd, PerSecond }

// RGB goes from startColor to finishColor; HSL cycles the hue.
public enum ColorTypes { RGB, HSL }
